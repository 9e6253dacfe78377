/*
 * Builds one boss fight in code: the constructor seeds the random generator, opens a room, then
 * creates the camera, shake object, music, joystick, respawn point, a player wired to
 * ThirdPersonController, a boss whose AI component is picked by name, and one food object. Clip
 * registers each animation on the object's Animation under its own name, so the AI can look it up
 * by name later. After construction, Hold sets the inputs held between frames, and Status reads
 * the boss, the player and the HUD's drawn health bar into one line.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The example scene, as the editor would hold it: a camera behind the player, the camera shake,
// the music, the touch joystick, a respawn point, the room, one player, one boss a few metres off and food. Clips,
// sounds, shaders and textures are blank placeholders with names and lengths.
public class Example_Scene
{
	public readonly GameObject player;
	public readonly ThirdPersonController controller;
	public readonly GameObject boss;
	/// <summary>
	/// Typed dynamic so the same field assignments below work on whichever boss class was added; a
	/// field that class lacks fails only when its line runs.
	/// </summary>
	public readonly dynamic ai;
	public readonly CharacterHUD hud;
	public readonly GameObject food;
	/// <summary>
	/// Names set by the last Hold call, released on the next one.
	/// </summary>
	private readonly HashSet<string> held = new HashSet<string>();

	public Example_Scene(string bossName)
	{
		Engine.Reset();
		// Seeding with 1 makes the Random.Range draws in the boss AI follow the same sequence each
		// run.
		UnityEngine.Random.InitState(1);
		// The room must exist before play because the Vampire's Damage and Death set
		// PhotonNetwork.room flags.
		PhotonNetwork.CreateRoom(bossName);

		GameObject camera = new GameObject("Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 3, -8);
		// The Vampire finds this object by name and sends it Start_Shake; it has no receiver,
		// which DontRequireReceiver allows.
		new GameObject("_CameraShake");
		// Vampire's Death finds both music objects by name, stops BGM and plays BGM_Win, so
		// BGM_Win is created but not started.
		Music("BGM").Play();
		Music("BGM_Win");
		new GameObject("Joystick") { tag = "NGUI_JOYSTICK" }.AddComponent<UIJoystick>();
		// Vampire's Update moves the boss here when it falls below y -1000 or sits at the origin.
		new GameObject("Respawn") { tag = "Respawn" }.transform.position = new Vector3(0, 0, 10);

		player = new GameObject("Player") { tag = "Player", layer = LayerMask.NameToLayer("Player") };
		player.AddComponent<CharacterController>();
		SphereCollider reach = player.AddComponent<SphereCollider>();
		reach.isTrigger = true;
		reach.radius = 2;
		Animation animation = player.AddComponent<Animation>();
		player.AddComponent<AudioSource>();
		PlayerSound sound = player.AddComponent<PlayerSound>();
		// Two clips, so SetAudioPlay accepts index 0 or 1.
		sound.audioClip = Sounds("Player_Attack", 2);
		// Player_Info puts the player in users_info, the list bosses pick targets and hit checks
		// from.
		player.AddComponent<Player_Info>();
		// Bosses send Set_Damage and Send_Damage to their own object, so each side needs a
		// Damage_Sender.
		player.AddComponent<Damage_Sender>();
		controller = player.AddComponent<ThirdPersonController>();
		controller._animation = animation;
		controller.idleAnimation = new[] { Clip(animation, "idle_0", 2, WrapMode.Loop), Clip(animation, "idle_1", 2, WrapMode.Loop) };
		controller.idleDownAnimation = Clip(animation, "idle_down", 2, WrapMode.Loop);
		controller.walkAnimation = Clip(animation, "walk", 1, WrapMode.Loop);
		controller.runAnimation = Clip(animation, "run", 0.8f, WrapMode.Loop);
		controller.jumpPoseAnimation = Clip(animation, "jump", 1);
		controller.eatAnimation = Clip(animation, "eat", 1);
		controller.howlAnimation = Clip(animation, "howl", 2);
		controller._attackAnimation = new[] { Clip(animation, "attack_0", 1), Clip(animation, "attack_1", 1) };
		// One speed per attack clip; both arrays must have the same length.
		controller._attackAnimationSpeed = new float[] { 1, 1 };
		controller.hitAnimation = Clip(animation, "hit", 0.5f);
		controller.attack_position = new[] { Child(player, "Attack_Position_0", new Vector3(0, 1, 1)), Child(player, "Attack_Position_1", new Vector3(0, 1, 1)) };
		controller.blood_position = Child(player, "Blood_Position", new Vector3(0, 1, 0));
		controller.camera_target = Child(player, "Camera_Target", new Vector3(0, 2, 0));
		controller.BloodEffect2 = Child(player, "Eat_Blood", Vector3.zero).gameObject;
		controller.ragdoll = Prefab("Ragdoll_Player");
		controller.attackEffect = Prefab("Attack_Effect");
		controller.BloodEffect = Prefab("Blood_Player");
		controller.HealEffect = Prefab("Heal_Effect");
		controller.sound = sound;

		boss = new GameObject(bossName) { tag = "Fantasy_AttackAnimal" };
		// Eight metres ahead of the player and turned 180 degrees to face it; off the origin, so
		// Vampire's respawn check does not fire.
		boss.transform.position = new Vector3(0, 0, 8);
		boss.transform.rotation = Quaternion.Euler(0, 180, 0);
		boss.AddComponent<Rigidbody>();
		animation = boss.AddComponent<Animation>();
		boss.AddComponent<AudioSource>();
		// Ten sounds cover indices 0 to 8, the highest the Vampire plays.
		boss.AddComponent<Effect_Sound>().effect_Sound = Sounds(bossName + "_Sound", 10);
		boss.AddComponent<Damage_Sender>();
		hud = boss.AddComponent<CharacterHUD>();
		// Bar_Width finds the health bar among the frame's draws by this texture.
		hud.Bar_hp = new Texture2D(40, 5) { name = "Bar_hp" };
		// Any name but the first three gets a Werewolf; each branch also links the matching HUD
		// field.
		if (bossName == "Ogre")
			ai = hud._Ogre = boss.AddComponent<Ogre>();
		else if (bossName == "Troll")
			ai = hud._Troll = boss.AddComponent<Troll>();
		else if (bossName == "Vampire")
			ai = hud._Vampire = boss.AddComponent<Vampire>();
		else
			ai = hud._Werewolf = boss.AddComponent<Werewolf>();
		// Without this the Vampire's Update returns before any state logic.
		ai.isControll = true;
		ai.BloodEffect = Prefab("Blood_Boss");
		// One idle clip is enough because Idle only uses index 0.
		ai.idleAnimation = new[] { Clip(animation, "idle", 2, WrapMode.Loop) };
		ai.walkAnimation = Clip(animation, "walk", 1, WrapMode.Loop);
		ai.runAnimation = Clip(animation, "run", 0.8f, WrapMode.Loop);
		// Three clips; with speed 1, Attack waits exactly each clip's length, and clip 2 also
		// shakes the camera.
		ai.attackAnimation = new[] { Clip(animation, "attack_0", 1.2f), Clip(animation, "attack_1", 1.2f), Clip(animation, "attack_2", 1.5f) };
		ai.attackAnimation_speed = new float[] { 1, 1, 1 };
		ai.deathAnimation = Clip(animation, "death", 2);
		if (bossName == "Vampire")
		{
			ai.body_collider = boss.AddComponent<SphereCollider>();
			Change_Shader change_Shader = boss.AddComponent<Change_Shader>();
			change_Shader.shaders = new[] { new Shader("Normal"), new Shader("Transparent") };
			// One material starting on shader 0 (normal), so Set_Shader has something to switch.
			boss.AddComponent<Renderer>().materials = new[] { new Material { shader = change_Shader.shaders[0] } };
		}
		else
			ai.body_collider = boss.AddComponent<CapsuleCollider>();
		if (bossName == "Ogre" || bossName == "Vampire")
			ai.running_AttackAnimation = Clip(animation, "running_attack", 1, WrapMode.Loop);
		if (bossName == "Troll")
			ai.ImpactWave = Prefab("ImpactWave");
		if (bossName == "Werewolf")
		{
			ai.straight_AttackAnimation = Clip(animation, "straight_attack", 1, WrapMode.Loop);
			ai.protection_AttackAnimation = Clip(animation, "protection", 1);
			ai.jump_AttackAnimation = new[] { Clip(animation, "jump_attack", 1, WrapMode.ClampForever), Clip(animation, "jump_land", 1, WrapMode.ClampForever) };
			// Only the Default layer's bit; with Default at layer 0 the mask is 1.
			ai.raycastMask = (LayerMask)(1 << LayerMask.NameToLayer("Default"));
		}
		else
		{
			ai.stomp_Attack_ReadyAnimation = Clip(animation, "stomp_ready", 1);
			ai.stomp_AttackAnimation = Clip(animation, "stomp", 1.5f);
		}

		// Three metres left of the origin; Status prints "eaten" once this object is gone.
		food = new GameObject("Food") { tag = "Food", layer = LayerMask.NameToLayer("Food") };
		food.AddComponent<SphereCollider>();
		food.transform.position = new Vector3(-3, 0, 0);
	}

	/// <summary>What the player holds from now on: axes as Name=value, buttons or keys by name.</summary>
	public void Hold(IEnumerable<string> inputs)
	{
		// Each released name gets both axis 0 and button false, because held does not record which
		// kind it was.
		foreach (string name in held)
		{
			Input.SetAxis(name, 0);
			Input.SetButton(name, false);
		}
		held.Clear();
		foreach (string input in inputs)
		{
			// "Vertical=1" gives an axis set to 1; "Fire3" has no '=' and becomes a pressed
			// button.
			string[] axis = input.Split('=');
			// The HashSet keeps a repeated name once.
			held.Add(axis[0]);
			if (axis.Length > 1)
				Input.SetAxis(axis[0], float.Parse(axis[1], System.Globalization.CultureInfo.InvariantCulture));
			else
				Input.SetButton(input, true);
		}
	}

	/// <summary>The width of the health bar drawn this frame, or -1 when none was drawn.</summary>
	public float Bar_Width()
	{
		// Takes the last draw of Bar_hp this frame; with none, DefaultIfEmpty yields -1.
		return GUI.Drawn.Where(d => d.image == hud.Bar_hp).Select(d => d.rect.width).DefaultIfEmpty(-1).Last();
	}

	public string Status()
	{
		float width = Bar_Width();
		// A width of -1 prints "hidden"; any other width prints with one decimal.
		return string.Format(System.Globalization.CultureInfo.InvariantCulture,
			"[{0,4:F0} s] {1} {2} health {3}/{4} | player {5} HP {6:F0}/{7:F0} | HUD bar {8} | food {9}",
			Time.time, boss.name, ai.monster_States, ai.health, ai.health_Max, player.transform.position,
			controller.hp, controller.hpmax, width < 0 ? "hidden" : width.ToString("F1"), food ? "here" : "eaten");
	}

	private static AnimationClip Clip(Animation animation, string name, float length, WrapMode wrapMode = WrapMode.Default)
	{
		AnimationClip clip = new AnimationClip(name, length, wrapMode);
		// Registered under its own name so Animation[name] lookups in the AI resolve.
		animation.AddClip(clip, name);
		return clip;
	}

	private static AudioClip[] Sounds(string name, int count)
	{
		// Sounds("X", 2) gives X_0 and X_1, each one second long.
		return Enumerable.Range(0, count).Select(i => new AudioClip(name + "_" + i, 1)).ToArray();
	}

	private static Transform Child(GameObject parent, string name, Vector3 localPosition)
	{
		Transform child = new GameObject(name).transform;
		child.parent = parent.transform;
		child.localPosition = localPosition;
		return child;
	}

	private static GameObject Prefab(string name)
	{
		return Engine.Prefab(new GameObject(name));
	}

	private static AudioSource Music(string name)
	{
		// The object's name is what Vampire's Death searches for; the clip lasts 120 s and loops.
		AudioSource music = new GameObject(name).AddComponent<AudioSource>();
		music.clip = new AudioClip(name, 120);
		music.loop = true;
		return music;
	}
}
