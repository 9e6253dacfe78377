/*
 * Checks the player's character in a loaded scene. It covers status from saved ObscuredPrefs
 * values, movement from Input axes and buttons, jumping, attacks on the boss, eating food, taking
 * and healing damage, and messages other objects send it. Tests set prefs or player fields after
 * Load, then call Engine.Frame or Engine.Run so the first frame sees them. Log records the
 * messages an object receives, and Spawned.all is counted after Spawns names an effect.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class Player_Tests : Scene_Test
{
	private Animation Clips => scene.player.GetComponent<Animation>();

	/// <summary>
	/// Steps one frame to leave the ground, then tracks the highest y until IsGrounded is true
	/// again, with 30 passed to Until, and returns that peak.
	/// </summary>
	private float Jump_Top()
	{
		float top = 0;
		Engine.Frame();
		Until(() => { top = Math.Max(top, scene.player.transform.position.y); return player.IsGrounded(); }, 30);
		return top;
	}

	/// <summary>
	/// With these saved levels the player gets damage 3.63, matched by its Damage_Sender, run speed
	/// 7 and 150 hp. It also finds the joystick and sends the camera Set_Camera_Target.
	/// </summary>
	[Fact]
	public void Start_sets_the_status_from_the_saved_upgrades()
	{
		Load("Ogre");
		ObscuredPrefs.SetInt("START_CHARACTER", 2);
		ObscuredPrefs.SetInt("STATUS_LEVEL_0_1", 2);
		ObscuredPrefs.SetInt("STATUS_LEVEL_2_1", 100);
		ObscuredPrefs.SetInt("STATUS_LEVEL_3_1", 2);
		ObscuredPrefs.SetInt("PLAYER_ASSIST_1", 10);
		Message_Log camera = Log(GameObject.Find("Camera"));
		Engine.Frame();
		Assert.Equal(3.63f, player.damage, 4);
		Assert.Equal(3.63f, scene.player.GetComponent<Damage_Sender>().damage, 4);
		Assert.Equal(7, player.runSpeed, 4);
		Assert.Equal(new[] { 150f, 150f }, new[] { player.hpmax, player.hp });
		Assert.NotNull(player.NGUI_Joystic);
		Assert.Equal(new[] { "Set_Camera_Target Camera_Target" }, camera.got);
	}

	/// <summary>
	/// Mission 54 sets body size 1.2, 550 hp and 33 damage. Mission 38 is left out of that, so the
	/// saved hp level 2 applies and gives 150. With change_mode_flag the same hp level leaves hpmax
	/// at 100, and damage level 10 gives 6.
	/// </summary>
	[Fact]
	public void Missions_from_24_but_38_set_body_hp_and_damage_and_change_mode_rescales_damage_alone()
	{
		Load("Ogre");
		ObscuredPrefs.SetInt("LIFEOFDEER_MISSION", 54);
		Engine.Frame();
		Assert.Equal(1.2f, player.body_size, 4);
		Assert.Equal(new[] { 550f, 33f }, new[] { player.hpmax, player.damage });
		Load("Ogre");
		ObscuredPrefs.SetInt("LIFEOFDEER_MISSION", 38);
		ObscuredPrefs.SetInt("STATUS_LEVEL_3_-1", 2);
		Engine.Frame();
		Assert.Equal(150, player.hpmax);
		Load("Ogre");
		player.change_mode_flag = true;
		ObscuredPrefs.SetInt("STATUS_LEVEL_3_-1", 2);
		ObscuredPrefs.SetInt("STATUS_LEVEL_0_-1", 10);
		Engine.Frame();
		Assert.Equal(new[] { 100f, 6f }, new[] { player.hpmax, player.damage });
	}

	/// <summary>
	/// Vertical 1 walks 1.5 to 2 units along z in 1 s and faces z, and LeftShift runs more than 4
	/// in the next second. Turning the camera 90 degrees about y turns the same input toward +x.
	/// </summary>
	[Fact]
	public void Axes_move_the_player_relative_to_the_camera_walking_or_running()
	{
		Load("Ogre");
		Engine.Frame();
		Input.SetAxis("Vertical", 1);
		Engine.Run(1);
		Vector3 walked = scene.player.transform.position;
		Assert.InRange(walked.z, 1.5f, 2);
		Assert.Equal(0, walked.x, 3);
		Assert.True(Clips.IsPlaying("walk"));
		Assert.True(scene.player.transform.forward.z > 0.99f);
		Input.SetButton("LeftShift", true);
		Engine.Run(1);
		Assert.True(scene.player.transform.position.z - walked.z > 4);
		Assert.True(Clips.IsPlaying("run"));
		Input.SetButton("LeftShift", false);
		Camera.main.transform.rotation = Quaternion.Euler(0, 90, 0);
		Engine.Run(1);
		Assert.True(scene.player.transform.position.x > 1);
		// Off the river map water_splash_speed stays 0.
		Assert.Equal(0, player.water_splash_speed);
	}

	/// <summary>
	/// Both axes at 1 run without LeftShift. The level name is reset in finally because it is
	/// static and would reach later tests.
	/// </summary>
	[Fact]
	public void Both_axes_run_and_the_river_map_splashes_with_the_stick()
	{
		Load("Ogre");
		Application.loadedLevelName = "Life of Deer Map River";
		try
		{
			Input.SetAxis("Vertical", 1);
			Input.SetAxis("Horizontal", 1);
			Engine.Run(1);
			Assert.True(Clips.IsPlaying("run"));
			Assert.Equal(1, player.water_splash_speed);
		}
		finally
		{
			Application.loadedLevelName = "";
		}
	}

	/// <summary>
	/// With the joystick object destroyed, movement follows the axis alone; after 0.5 s to settle,
	/// the player moves less than 0.01 over a full second.
	/// </summary>
	[Fact]
	public void Without_a_joystick_the_player_stops_when_the_key_is_released()
	{
		Load("Ogre");
		UnityEngine.Object.Destroy(GameObject.FindWithTag("NGUI_JOYSTICK"));
		Input.SetAxis("Vertical", 1);
		Engine.Run(1);
		Input.SetAxis("Vertical", 0);
		Engine.Run(0.5f);
		Vector3 stopped = scene.player.transform.position;
		Engine.Run(1);
		Assert.True((scene.player.transform.position - stopped).magnitude < 0.01f);
	}

	/// <summary>
	/// Waiting 0.2 s first lets the player settle on the ground. Jump is held for one frame, the
	/// peak is about 1 unit, and landing sends DidLand once.
	/// </summary>
	[Fact]
	public void Jump_rises_by_the_jump_height_and_lands()
	{
		Load("Ogre");
		Message_Log log = Log(scene.player);
		Engine.Run(0.2f);
		Input.SetButton("Jump", true);
		Engine.Frame();
		Input.SetButton("Jump", false);
		Assert.True(Clips.IsPlaying("jump"));
		Assert.InRange(Jump_Top(), 0.9f, 1.1f);
		Assert.Equal(new[] { "DidLand" }, log.got);
	}

	/// <summary>
	/// body_size 1.5 raises the peak to 2.1 to 2.5, and a weightless jump passes y = 10 within 1 s.
	/// Jump_Top after turning it off waits for the landing. With Fire3 held, JumpOn is ignored and
	/// y stays 0.
	/// </summary>
	[Fact]
	public void Larger_bodies_jump_higher_weightless_jumps_soar_and_attacks_block_JumpOn()
	{
		Load("Ogre");
		player.body_size = 1.5f;
		Engine.Run(0.2f);
		scene.player.SendMessage("JumpOn");
		Assert.InRange(Jump_Top(), 2.1f, 2.5f);
		scene.player.SendMessage("Jump_Weightless", true);
		Engine.Run(1);
		Assert.True(scene.player.transform.position.y > 10);
		scene.player.SendMessage("Jump_Weightless", false);
		Jump_Top();
		Input.SetButton("Fire3", true);
		Engine.Run(0.2f);
		scene.player.SendMessage("JumpOn");
		Engine.Run(0.2f);
		Assert.Equal(0, scene.player.transform.position.y);
	}

	/// <summary>
	/// At z = 6 the boss is in reach. Each swing while Fire3 is held takes 3 health, 100 to 97 to
	/// 94, and plays a Player_Attack_ clip; releasing the button stops the sound and the hits.
	/// </summary>
	[Fact]
	public void Holding_Fire3_by_the_boss_swings_and_hits_it_once_a_swing()
	{
		Load("Ogre");
		scene.player.transform.position = new Vector3(0, 0, 6);
		Spawns(player.attackEffect);
		AudioSource sound = scene.player.GetComponent<AudioSource>();
		Engine.Frame();
		Input.SetButton("Fire3", true);
		Engine.Run(1.1f);
		Assert.Equal(97, ai.health);
		Assert.Single(Spawned.all);
		Assert.True(sound.isPlaying);
		Assert.StartsWith("Player_Attack_", sound.clip.name);
		Engine.Run(1);
		Assert.Equal(94, ai.health);
		Input.SetButton("Fire3", false);
		Engine.Frame();
		Assert.False(sound.isPlaying);
		Engine.Run(1);
		Assert.Equal(94, ai.health);
	}

	/// <summary>
	/// Two Send_Attack_AttackAnimals calls in a row hit only once, leaving 97. A boss tagged
	/// Untagged is not collected, so 1.1 s of swings leave 100.
	/// </summary>
	[Fact]
	public void Collected_targets_are_hit_once_a_batch_and_untagged_triggers_are_ignored()
	{
		Load("Ogre");
		scene.player.transform.position = new Vector3(0, 0, 6);
		Engine.Run(0.1f);
		scene.player.SendMessage("Send_Attack_AttackAnimals");
		scene.player.SendMessage("Send_Attack_AttackAnimals");
		Assert.Equal(97, ai.health);
		Load("Ogre");
		scene.boss.tag = "Untagged";
		scene.player.transform.position = new Vector3(0, 0, 6);
		Input.SetButton("Fire3", true);
		Engine.Run(1.1f);
		Assert.Equal(100, ai.health);
	}

	/// <summary>
	/// At (-1, 0, 0) the player stands by the food. Eating still runs at 3 s and ends by 3.5 s: the
	/// food is removed, hp fills from 50, one HealEffect spawns and Mission_Manager gets Hunt 98.
	/// </summary>
	[Fact]
	public void Standing_by_food_eats_it_then_heals_and_reports_the_hunt()
	{
		Load("Ogre");
		scene.player.transform.position = new Vector3(-1, 0, 0);
		Message_Log mission = Log(new GameObject("Mission_Manager"));
		Spawns(player.HealEffect);
		Engine.Frame();
		player.hp = 50;
		Engine.Run(3);
		Assert.True(scene.food);
		Assert.True(Clips.IsPlaying("eat"));
		Engine.Run(0.5f);
		Assert.False(scene.food);
		Assert.Equal(player.hpmax, player.hp);
		Assert.Single(Spawned.all);
		Assert.Equal(new[] { "Hunt 98" }, mission.got);
	}

	/// <summary>
	/// Moving 7 units away resets eat to 0 and the food stays. With the boss 2 units from the
	/// player, eating never starts in 4 s.
	/// </summary>
	[Fact]
	public void Leaving_the_food_stops_eating_and_a_target_in_reach_keeps_it_from_starting()
	{
		Load("Ogre");
		scene.player.transform.position = new Vector3(-1, 0, 0);
		Engine.Run(1);
		Assert.True(player.eat > 0);
		scene.player.transform.position = new Vector3(-8, 0, 0);
		Engine.Frame();
		Assert.Equal(0, player.eat);
		Engine.Run(3);
		Assert.True(scene.food);
		Load("Ogre");
		scene.player.transform.position = new Vector3(-1, 0, 0);
		scene.boss.transform.position = new Vector3(-1, 0, 2);
		Engine.Run(4);
		Assert.True(scene.food);
		Assert.Equal(0, player.eat);
	}

	/// <summary>
	/// Hits before 3 s are ignored: 30 at 2.9 s leaves 100, and at 3.1 s leaves 70. 80 more would
	/// give -10 and stops at 0. Death sends the camera its HUD-off message, asks Master_Join for
	/// the ragdoll and clears TRICERATOPS_FLAG. PLAYER_DEATH reads 1 after one more hit.
	/// </summary>
	[Fact]
	public void Hits_after_the_3_s_grace_lower_hp_and_the_last_one_reports_the_death()
	{
		Load("Ogre");
		Message_Log camera = Log(GameObject.Find("Camera"));
		Message_Log master = Log(new GameObject("Master_Join"));
		ObscuredPrefs.SetInt("TRICERATOPS_FLAG", 1);
		Engine.Run(2.9f);
		scene.player.SendMessage("Damage", 30f);
		Assert.Equal(100, player.hp);
		Engine.Run(0.2f);
		scene.player.SendMessage("Damage", 30f);
		Assert.Equal(70, player.hp);
		scene.player.SendMessage("Damage", 80f);
		Assert.Equal(0, player.hp);
		Assert.Equal("CharacterHUD_SetOnOff False", camera.got[^1]);
		Assert.Equal(new[] { "Local_Create_Ragdoll Player" }, master.got);
		Assert.Equal(0, ObscuredPrefs.GetInt("TRICERATOPS_FLAG"));
		scene.player.SendMessage("Damage", 30f);
		Assert.Equal(1, ObscuredPrefs.GetInt("PLAYER_DEATH"));
	}

	/// <summary>
	/// With defence level 10 each hit here loses 3: 10 takes 7, 2 takes nothing, 1003 takes 1000.
	/// DAMAGE_FORCE stays 0 after the 1003 hit, which leaves 3993, and is 5000 after the lethal
	/// 5000 hit.
	/// </summary>
	[Fact]
	public void Defence_levels_soften_hits_and_hits_of_1000_keep_their_force_only_when_lethal()
	{
		Load("Ogre");
		ObscuredPrefs.SetInt("STATUS_LEVEL_1_-1", 10);
		player.hpmax = 5000;
		Engine.Run(3.1f);
		scene.player.SendMessage("Damage", 10f);
		Assert.Equal(4993, player.hp, 3);
		scene.player.SendMessage("Damage", 2f);
		Assert.Equal(4993, player.hp, 3);
		scene.player.SendMessage("Damage", 1003f);
		Assert.Equal(3993, player.hp, 3);
		Assert.Equal(0, ObscuredPrefs.GetInt("DAMAGE_FORCE"));
		scene.player.SendMessage("Damage", 5000f);
		Assert.Equal(5000, ObscuredPrefs.GetInt("DAMAGE_FORCE"));
	}

	/// <summary>
	/// hp 90 gains 7 after 3 s to reach 97, then stops at 100 instead of 104. Set_HP -20 takes 20,
	/// while Set_HP 1 and Set_HP_Full fill to 100; one HealEffect spawns over all of it.
	/// </summary>
	[Fact]
	public void Hp_regains_7_every_3_s_up_to_max_and_Set_HP_fills_or_damages()
	{
		Load("Ogre");
		ai.isControll = false;
		Spawns(player.HealEffect);
		Engine.Frame();
		player.hp = 90;
		Engine.Run(3.1f);
		Assert.Equal(97, player.hp);
		Engine.Run(3.1f);
		Assert.Equal(100, player.hp);
		scene.player.SendMessage("Set_HP", -20f);
		Assert.Equal(80, player.hp);
		scene.player.SendMessage("Set_HP", 1f);
		Assert.Equal(100, player.hp);
		player.hp = 10;
		scene.player.SendMessage("Set_HP_Full");
		Assert.Equal(100, player.hp);
		Assert.Single(Spawned.all);
	}

	/// <summary>
	/// PlayHowl holds control for about 2 s: off at 1.9 s, back at 2.1 s. Set_StateIDLE turns
	/// control off, Set_isControllable sets it, and Reset restores the Player tag. A point at (5,
	/// 0, 0) lies 90 degrees right of the player's forward.
	/// </summary>
	[Fact]
	public void Howl_holds_control_for_its_clip_and_the_control_calls_answer()
	{
		Load("Ogre");
		Engine.Frame();
		scene.player.SendMessage("PlayHowl");
		Assert.False(player.isControllable);
		Assert.True(Clips.IsPlaying("howl"));
		Engine.Run(1.9f);
		Assert.False(player.isControllable);
		Engine.Run(0.2f);
		Assert.True(player.isControllable);
		Assert.False(Clips.IsPlaying("howl"));
		scene.player.SendMessage("Set_StateIDLE");
		Assert.False(player.isControllable);
		scene.player.SendMessage("Set_isControllable", true);
		Assert.True(player.isControllable);
		scene.player.tag = "Ragdoll";
		scene.player.SendMessage("Reset");
		Assert.Equal("Player", scene.player.tag);
		Assert.Equal(90, player.Get_Target_Angle(new Vector3(5, 0, 0)), 3);
		Assert.True(player.IsGrounded());
		Assert.Equal(Vector3.forward, player.GetDirection());
		Assert.Equal(0, player.GetSpeed());
	}

	/// <summary>
	/// Asking for scale 3 gives 2 for dino_kind 0 and 1.5 for dino_kind 2, in both localScale and
	/// size_grade.
	/// </summary>
	[Fact]
	public void Set_Scale_caps_at_2_for_kinds_0_and_1_and_at_1_5_for_the_rest()
	{
		Load("Ogre");
		Engine.Frame();
		player.Set_isControllable(false);
		player.Set_Scale(3);
		Assert.Equal(new[] { 2f, 2f }, new[] { scene.player.transform.localScale.x, player.size_grade });
		player.dino_kind = 2;
		player.Set_Scale(3);
		Assert.Equal(new[] { 1.5f, 1.5f }, new[] { scene.player.transform.localScale.x, player.size_grade });
	}

	/// <summary>
	/// The jaw is a child of the player holding the prey by a HingeJoint. Release_Animal clears
	/// connectedBody, moves the prey to layer Ragdoll and sends it Set_Time_Destroy. A fall below
	/// -1000 returns the player to (0, 1, 0) within one frame.
	/// </summary>
	[Fact]
	public void Releasing_a_caught_animal_lets_the_joint_go_and_a_fall_below_minus_1000_returns_to_the_start()
	{
		Load("Ogre");
		GameObject prey = new GameObject("Prey");
		Rigidbody body = prey.AddComponent<Rigidbody>();
		Message_Log log = Log(prey);
		GameObject jaw = new GameObject("Jaw");
		jaw.transform.parent = scene.player.transform;
		HingeJoint joint = jaw.AddComponent<HingeJoint>();
		joint.connectedBody = body;
		Engine.Frame();
		scene.player.SendMessage("Release_Animal");
		Assert.Null(joint.connectedBody);
		Assert.Equal("Ragdoll", LayerMask.LayerToName(prey.layer));
		Assert.Equal(new[] { "Set_Time_Destroy" }, log.got);
		scene.player.transform.position = new Vector3(3, -1001, 3);
		Engine.Frame();
		Assert.Equal(new Vector3(0, 1, 0), scene.player.transform.position);
	}
}
