/*
 * Checks the four bosses' behaviour in a loaded scene. Each test calls Load with a boss name, then
 * advances time with Engine.Run, Engine.Frame, Until or Trace. It then asserts on State,
 * positions, health values, the messages a Message_Log caught and the objects gathered in
 * Spawned.all. Several tests set fields of ai or player before running, to force a case: a timer
 * set to 0, a raised hpmax so the player survives many hits, or a single attack clip.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class Boss_Tests : Scene_Test
{
	/// <summary>
	/// The player is destroyed so the roaming cycle runs alone. The boss is Idle and kinematic
	/// until 3 s, so at 2.9 s it still idles and at 3.1 s it walks. Walking lasts 5 s: at 3.1 + 4.7
	/// = 7.8 s it still walks, having covered more than 4 units, and at 8.1 s it idles again.
	/// </summary>
	[Fact]
	public void Roaming_idles_kinematic_for_3_s_then_walks_for_5_s()
	{
		Load("Ogre");
		Object.Destroy(scene.player);
		Engine.Run(2.9f);
		Assert.Equal("Idle", State);
		Assert.True(scene.boss.GetComponent<Rigidbody>().isKinematic);
		Engine.Run(0.2f);
		Assert.Equal("Walking", State);
		Assert.False(scene.boss.GetComponent<Rigidbody>().isKinematic);
		Vector3 start = scene.boss.transform.position;
		Engine.Run(4.7f);
		Assert.Equal("Walking", State);
		Assert.True((scene.boss.transform.position - start).magnitude > 4);
		Engine.Run(0.3f);
		Assert.Equal("Idle", State);
	}

	/// <summary>
	/// With the player present, the first 3.2 s show Idle then Chasing instead of Walking. One more
	/// second of chasing must close the gap by over 2 units.
	/// </summary>
	[Theory]
	[InlineData("Ogre"), InlineData("Troll"), InlineData("Vampire"), InlineData("Werewolf")]
	public void Walking_boss_targets_the_player_and_chases_it(string boss)
	{
		Load(boss);
		Assert.Equal(new[] { "Idle", "Chasing" }, Trace(3.2f));
		float distance = (scene.boss.transform.position - scene.player.transform.position).magnitude;
		Engine.Run(1);
		Assert.Equal("Chasing", State);
		Assert.True((scene.boss.transform.position - scene.player.transform.position).magnitude < distance - 2);
	}

	/// <summary>
	/// Renaming the player to the boss's own name makes the boss skip it, so the first 4 s show
	/// Idle then Walking, as with no player.
	/// </summary>
	[Fact]
	public void Targeting_skips_users_info_entries_with_the_boss_name()
	{
		Load("Ogre");
		scene.player.name = "Ogre";
		Assert.Equal(new[] { "Idle", "Walking" }, Trace(4));
	}

	/// <summary>
	/// hpmax is raised so the hit cannot kill, and Until waits for the first hp loss.
	/// </summary>
	[Fact]
	public void Melee_combo_hits_the_player_at_the_clip_midpoint_with_the_attack_type_values()
	{
		Load("Ogre");
		player.hpmax = 10000;
		Engine.Frame();
		Until(() => player.hp < player.hpmax);
		Assert.Equal("Attack", State);
		// Damage and hit force per attack_type: type 0 gives 70 and 80, type 1 gives 60 and 70,
		// type 2 gives 100 and 80. They are read from the static Boss_Sender fields after the hit.
		float[][] values = { new float[] { 70, 80 }, new float[] { 60, 70 }, new float[] { 100, 80 } };
		int type = ai.attack_type;
		Assert.Equal(values[type], new[] { Boss_Sender.damage, Boss_Sender.hit_force });
		// hp fell by exactly one damage value, so one hit landed.
		Assert.Equal(player.hpmax - Boss_Sender.damage, player.hp);
		AnimationState clip = scene.boss.GetComponent<Animation>()["attack_" + type];
		// The hit lands as the clip's time passes half its length; 0.05 s leaves room for the
		// frame that crossed it.
		Assert.InRange(clip.time, clip.length / 2, clip.length / 2 + 0.05f);
	}

	/// <summary>
	/// The player is placed half a unit left and half a unit ahead in the boss's own axes, 45
	/// degrees off its facing. After one frame the boss is in Attack with Angle() within 1 degree,
	/// so it turned at once. Placing the player the same way from the new facing shows the turn
	/// also happens during the combo clip.
	/// </summary>
	[Theory]
	[InlineData("Ogre"), InlineData("Troll"), InlineData("Vampire"), InlineData("Werewolf")]
	public void Chase_and_combo_clips_turn_to_face_a_target_on_the_left(string boss)
	{
		Load(boss);
		Until(() => State == "Chasing");
		Transform body = scene.boss.transform;
		scene.player.transform.position = body.position + body.TransformDirection(new Vector3(-0.5f, 0, 0.5f));
		Engine.Frame();
		Assert.Equal("Attack", State);
		Assert.InRange((float)ai.Angle(), -1, 1);
		scene.player.transform.position = body.position + body.TransformDirection(new Vector3(-0.5f, 0, 0.5f));
		Engine.Frame();
		Assert.InRange((float)ai.Angle(), -1, 1);
	}

	/// <summary>
	/// The boss is fixed in Attack and Check_Multiple_Attack(45) is called once for each of four
	/// player positions. Running 3.1 s first puts these hits past the player's 3 s grace.
	/// </summary>
	[Fact]
	public void Melee_hits_only_players_within_reach_and_the_45_degree_cone()
	{
		Load("Ogre");
		ai.isControll = false;
		Engine.Run(3.1f);
		ai.monster_States = Monster_States_Ogre.Attack;
		scene.player.transform.position = new Vector3(0, 0, 1.9f);
		ai.Check_Multiple_Attack(45);
		scene.player.transform.position = new Vector3(0, 0, 12);
		ai.Check_Multiple_Attack(45);
		scene.player.transform.position = new Vector3(4, 0, 5);
		ai.Check_Multiple_Attack(45);
		scene.player.transform.position = new Vector3(0, 0, 2.5f);
		ai.Check_Multiple_Attack(45);
		// 30 left of 100 is a loss of 70, the type 0 damage in the melee table, so one placement
		// was hit.
		Assert.Equal(30, player.hp);
	}

	/// <summary>
	/// attack_type 2 is forced once the boss attacks. Within 0.7 s the camera shake object gets one
	/// Start_Shake, and the boss's audio clip becomes its _Sound_2 clip.
	/// </summary>
	[Fact]
	public void Heavy_clips_shake_the_camera()
	{
		Load("Ogre");
		Message_Log shake = Log(GameObject.Find("_CameraShake"));
		Until(() => State == "Attack");
		ai.attack_type = 2;
		Engine.Run(0.7f);
		Assert.Equal(new[] { "Start_Shake" }, shake.got);
		Assert.Equal(scene.boss.name + "_Sound_2", scene.boss.GetComponent<AudioSource>().clip.name);
	}

	/// <summary>
	/// The combo is cut to one clip at speed 1, so each combo is single and goes on to the stomp;
	/// no Werewolf row is run.
	/// </summary>
	[Theory]
	[InlineData("Ogre"), InlineData("Troll"), InlineData("Vampire")]
	public void One_clip_combo_leads_to_the_stomp_and_its_area_hit(string boss)
	{
		Load(boss);
		ai.attackAnimation = new AnimationClip[] { ai.attackAnimation[0] };
		ai.attackAnimation_speed = new float[] { 1 };
		Message_Log shake = Log(GameObject.Find("_CameraShake"));
		Message_Log hits = Log(scene.player);
		Assert.Equal(new[] { "Idle", "Chasing", "Attack", "Stomp_Attack_Ready", "Stomp_Attack" }, Trace(20, () => State == "Stomp_Attack"));
		// The stomp adds exactly one hit on the player before the boss returns to Idle, with
		// damage 100 and a camera shake.
		int before = hits.hit_times.Count;
		Until(() => State == "Idle");
		Assert.Equal(before + 1, hits.hit_times.Count);
		Assert.Equal(100, Boss_Sender.damage);
		Assert.Contains("Start_Shake", shake.got);
	}

	/// <summary>
	/// Runs 60 s of play, recording each combo as the run of attack_type values seen while in
	/// Attack, plus the state that follows it. hpmax 100000 keeps the player alive throughout.
	/// </summary>
	[Fact]
	public void Combo_plays_consecutive_clips_and_only_a_single_clip_leads_to_the_stomp()
	{
		Load("Ogre");
		player.hpmax = 100000;
		var combos = new List<List<int>>();
		var next = new List<string>();
		string last = State;
		while (Time.time < 60)
		{
			Engine.Frame();
			if (State == "Attack" && last != "Attack")
				combos.Add(new List<int>());
			// A type is added only when it differs from the last one, so a clip lasting many
			// frames counts once.
			if (State == "Attack" && (combos[^1].Count == 0 || combos[^1][^1] != ai.attack_type))
				combos[^1].Add((int)ai.attack_type);
			if (State != "Attack" && last == "Attack")
				next.Add(State);
			last = State;
		}
		Assert.Contains(combos, c => c.Count == 1);
		Assert.Contains(combos, c => c.Count > 1);
		// next can be one shorter than combos when the 60 s end during an attack, so only finished
		// combos are checked.
		for (int i = 0; i < next.Count; i++)
		{
			// Types must run on from the first one, as 1, 2 or 0, 1, 2; a gap such as 0, 2 fails.
			Assert.Equal(Enumerable.Range(combos[i][0], combos[i].Count), combos[i]);
			Assert.Equal(combos[i].Count == 1 ? "Stomp_Attack_Ready" : "Idle", next[i]);
		}
	}

	/// <summary>
	/// running_attack_time 0 lets the charge start without waiting, and a second Player_Info stands
	/// at (6, 0, 0). Two charges are counted, one per player, each after Running_Attack_Ready,
	/// before the boss idles.
	/// </summary>
	[Theory]
	[InlineData("Ogre"), InlineData("Vampire")]
	public void Long_chase_turns_into_one_charge_a_player(string boss)
	{
		Load(boss);
		ai.running_attack_time = 0;
		new GameObject("Player_2").AddComponent<Player_Info>().transform.position = new Vector3(6, 0, 0);
		var states = Trace(20, () => State == "Idle" && Time.time > 4);
		Assert.Equal(2, ai.running_attack_count);
		Assert.Equal(new[] { "Idle", "Chasing", "Running_Attack_Ready", "Running_Attack", "Running_Attack_Ready", "Running_Attack", "Running_Attack_Ready", "Idle" }, states);
		Assert.Equal(80, Boss_Sender.damage);
		// Only the Ogre ignores collisions between its layer and Player_3; NameToLayer assigns
		// Player_3 a layer if it has none.
		Assert.Equal(boss == "Ogre", Physics.GetIgnoreLayerCollision(scene.boss.layer, LayerMask.NameToLayer("Player_3")));
	}

	[Fact]
	public void Troll_spawns_one_wave_10_ahead_on_attack_0_and_two_on_the_stomp()
	{
		Load("Troll");
		ai.attackAnimation = new AnimationClip[] { ai.attackAnimation[0] };
		ai.attackAnimation_speed = new float[] { 1 };
		Spawns(ai.ImpactWave);
		Until(() => Spawned.all.Count == 1);
		Assert.Equal("Attack", State);
		// The attack 0 wave appears 10 units from the boss, to 2 decimals.
		Assert.Equal(10, (Spawned.all[0].transform.position - scene.boss.transform.position).magnitude, 2);
		Until(() => State == "Stomp_Attack");
		Until(() => Spawned.all.Count == 3);
		// Each stomp wave lies sqrt(8.5² + 1.5²) ≈ 8.63 from the boss, the length of an offset of
		// 8.5 on one axis and 1.5 on another.
		float ahead = (float)System.Math.Sqrt(8.5 * 8.5 + 1.5 * 1.5);
		Assert.All(Spawned.all.Skip(1), wave => Assert.Equal(ahead, (wave.transform.position - scene.boss.transform.position).magnitude, 2));
	}

	/// <summary>
	/// Hits are capped at 27 from 100 health. The first leaves 73 and the material stays Normal.
	/// The second leaves 46, under half, and the shader turns Transparent. A third hit while
	/// transparent is ignored, so health stays 46.
	/// </summary>
	[Fact]
	public void Vampire_turns_transparent_and_immune_for_10_s_of_every_80_from_half_health()
	{
		Load("Vampire");
		Material material = scene.boss.GetComponent<Renderer>().materials[0];
		Engine.Frame();
		scene.boss.SendMessage("Damage", 27);
		Engine.Frame();
		Assert.Equal("Normal", material.shader.name);
		scene.boss.SendMessage("Damage", 27);
		Engine.Frame();
		Assert.Equal("Transparent", material.shader.name);
		scene.boss.SendMessage("Damage", 27);
		Assert.Equal(46, ai.health);
		// After 10 s the shader is Normal again and hits count: 46 - 27 = 19.
		Engine.Run(10);
		Assert.Equal("Normal", material.shader.name);
		scene.boss.SendMessage("Damage", 27);
		Assert.Equal(19, ai.health);
		// The next transparent phase starts 70 s after the last one ended, 80 s after it began:
		// still Normal at 69.9 s, Transparent by 70.1 s.
		Engine.Run(69.9f);
		Assert.Equal("Normal", material.shader.name);
		Engine.Run(0.2f);
		Assert.Equal("Transparent", material.shader.name);
	}

	/// <summary>
	/// straight_attack_time 0 starts the charge in the first frame, and the boss starts 20 units
	/// away. The charge lasts 10 s: still on at 9.9 s and over by 10.1 s.
	/// </summary>
	[Fact]
	public void Werewolf_charges_straight_from_idle_for_10_s_hitting_every_half_second()
	{
		Load("Werewolf");
		ai.straight_attack_time = 0;
		player.hpmax = 10000;
		scene.boss.transform.position = new Vector3(0, 0, 20);
		Message_Log hits = Log(scene.player);
		Engine.Frame();
		Assert.Equal("Straight_Attack", State);
		Engine.Run(9.9f);
		Assert.Equal("Straight_Attack", State);
		Engine.Run(0.2f);
		Assert.NotEqual("Straight_Attack", State);
		Assert.Equal(100, Boss_Sender.damage);
		Assert.True(hits.hit_times.Count >= 3);
		// Consecutive hits on the player are 0.5 s apart, compared to one decimal place.
		Assert.All(hits.hit_times.Zip(hits.hit_times.Skip(1), (a, b) => b - a), gap => Assert.Equal(0.5f, gap, 1));
		Assert.True(player.hp <= player.hpmax - 100);
	}

	/// <summary>
	/// A hit with protection_check_time 30 leaves the Werewolf Idle, while 60 raises the shield. A
	/// third hit during Protection is ignored, so health is 100 - 10 - 10 = 80.
	/// </summary>
	[Fact]
	public void Werewolf_shield_ignores_hits_and_its_cooldown_halves_under_half_health()
	{
		Load("Werewolf");
		Engine.Frame();
		ai.protection_check_time = 30;
		scene.boss.SendMessage("Damage", 10);
		Assert.Equal("Idle", State);
		ai.protection_check_time = 60;
		scene.boss.SendMessage("Damage", 10);
		Assert.Equal("Protection", State);
		scene.boss.SendMessage("Damage", 10);
		Assert.Equal(80, ai.health);
		Engine.Run(3.1f);
		// The shield ends within 3.1 s and the Werewolf resumes Chasing.
		Assert.Equal("Chasing", State);
		// From 60 health a hit of 27 leaves 33, under half. 29 is still too low to shield, but 30
		// now suffices, half the 60 needed above half health.
		ai.health = 60;
		ai.protection_check_time = 29;
		ai.monster_States = Monster_States_Werewolf.Idle;
		scene.boss.SendMessage("Damage", 27);
		Assert.Equal("Idle", State);
		ai.protection_check_time = 30;
		scene.boss.SendMessage("Damage", 1);
		Assert.Equal("Protection", State);
	}

	/// <summary>
	/// The player at z = -25 is far enough for the jump. Trace runs first up to Jump_Attack, then
	/// up to Jump_Attack_End without its first entry, so the list reads as one sequence.
	/// </summary>
	[Fact]
	public void Werewolf_jumps_at_a_far_target_and_lands_on_it_with_a_360_degree_hit()
	{
		Load("Werewolf");
		scene.player.transform.position = new Vector3(0, 0, -25);
		Message_Log shake = Log(GameObject.Find("_CameraShake"));
		var states = Trace(20, () => State == "Jump_Attack");
		float start = Time.time;
		states.AddRange(Trace(3, () => State == "Jump_Attack_End").Skip(1));
		Assert.True(Time.time - start < 1, "lands by the ground ray, before the 2 s fallback");
		Assert.Equal(new[] { "Idle", "Chasing", "Jump_Attack_Start", "Jump_Attack", "Jump_Attack_End" }, states);
		// The boss lands within 1 unit of the player. 0.04 s later the 300-damage hit has taken
		// all 100 hp.
		Assert.True((scene.boss.transform.position - scene.player.transform.position).magnitude < 1);
		Engine.Run(0.04f);
		Assert.Equal(0, player.hp);
		Assert.Equal(300, Boss_Sender.damage);
		Assert.Equal(new[] { "Start_Shake" }, shake.got);
	}

	/// <summary>
	/// death_sound gives the index of each boss's death clip, named boss + _Sound_ + index.
	/// </summary>
	[Theory]
	[InlineData("Ogre", 3), InlineData("Troll", 6), InlineData("Vampire", 6), InlineData("Werewolf", 8)]
	public void Hits_are_capped_at_27_and_the_last_one_kills_the_boss(string boss, int death_sound)
	{
		Load(boss);
		Message_Log log = Log(scene.boss);
		Spawns(ai.BloodEffect);
		AudioSource bgm = GameObject.Find("BGM").GetComponent<AudioSource>();
		Engine.Frame();
		// A hit of 50 is capped to 27, leaving 73, and spawns one BloodEffect.
		scene.boss.SendMessage("Damage", 50);
		Assert.Equal(73, ai.health);
		Assert.Single(Spawned.all);
		// At 10 health the room is hidden from the lobby but stays open.
		ai.health = 11;
		scene.boss.SendMessage("Damage", 1);
		Assert.False(PhotonNetwork.room.IsVisible);
		Assert.True(PhotonNetwork.room.IsOpen);
		// 27 more on 10 would give -17; health stops at 0 and the boss dies. Its state becomes
		// Death and its tag and layer Ragdoll. The room closes, BGM stops and BGM_Win plays. The
		// death animation and sound play, and three messages go to the boss in order.
		scene.boss.SendMessage("Damage", 27);
		Assert.Equal(new object[] { "Death", 0f, "Ragdoll", "Ragdoll" }, new object[] { State, ai.health, scene.boss.tag, LayerMask.LayerToName(scene.boss.layer) });
		Assert.False(PhotonNetwork.room.IsOpen);
		Assert.False(bgm.isPlaying);
		Assert.True(GameObject.Find("BGM_Win").GetComponent<AudioSource>().isPlaying);
		Assert.Equal(boss + "_Sound_" + death_sound, scene.boss.GetComponent<AudioSource>().clip.name);
		Assert.True(scene.boss.GetComponent<Animation>().IsPlaying("death"));
		Assert.Equal(new[] { "Death_Boss", "Set_Drop_ALL", "Set_Death_Data_ALL" }, log.got);
		// Four Damage calls, the last after death, leave three objects in Spawned.all.
		scene.boss.SendMessage("Damage", 27);
		Assert.Equal(3, Spawned.all.Count);
	}

	/// <summary>
	/// Both an exact zero position and a fall to y = -1000 send the boss to (0, 0, 10) within one
	/// frame.
	/// </summary>
	[Theory]
	[InlineData("Ogre"), InlineData("Troll"), InlineData("Vampire"), InlineData("Werewolf")]
	public void Boss_at_the_origin_or_fallen_below_minus_1000_moves_to_the_respawn_point(string boss)
	{
		Load(boss);
		scene.boss.transform.position = Vector3.zero;
		Engine.Frame();
		Assert.Equal(new Vector3(0, 0, 10), scene.boss.transform.position);
		scene.boss.transform.position = new Vector3(3, -1000, 3);
		Engine.Frame();
		Assert.Equal(new Vector3(0, 0, 10), scene.boss.transform.position);
	}
}
