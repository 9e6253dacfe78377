using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine stand-in is one scene per process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test builds the example scene and runs it with the engine stand-in's loop.</summary>
public abstract class Scene_Test : IDisposable
{
	protected Example_Scene scene;

	protected dynamic ai => scene.ai;
	protected ThirdPersonController player => scene.controller;
	protected string State => scene.ai.monster_States.ToString();
	protected Damage_Sender Boss_Sender => scene.boss.GetComponent<Damage_Sender>();

	protected Example_Scene Load(string boss)
	{
		scene = new Example_Scene(boss);
		Spawned.all.Clear();
		return scene;
	}

	/// <summary>Runs frames until the condition holds; fails after the given seconds.</summary>
	protected void Until(Func<bool> condition, float seconds = 20)
	{
		for (float end = Time.time + seconds; !condition(); Engine.Frame())
			Assert.True(Time.time < end, "timed out");
	}

	/// <summary>The boss's states, one entry a change, until stop holds or the seconds pass.</summary>
	protected List<string> Trace(float seconds, Func<bool> stop = null)
	{
		var states = new List<string> { State };
		for (float end = Time.time + seconds; Time.time < end && (stop == null || !stop());)
		{
			Engine.Frame();
			if (states[states.Count - 1] != State)
				states.Add(State);
		}
		return states;
	}

	protected static Message_Log Log(GameObject target) => target.AddComponent<Message_Log>();

	protected static void Spawns(GameObject prefab) => prefab.AddComponent<Spawned>();

	/// <summary>No "has no receiver" error and no exception was logged.</summary>
	public void Dispose() => Assert.Empty(Engine.Errors);
}

/// <summary>Records the messages that the example scene has no receiver for.</summary>
public class Message_Log : MonoBehaviour
{
	public readonly List<string> got = new List<string>();
	public readonly List<float> hit_times = new List<float>();

	void Start_Shake() => got.Add("Start_Shake");
	void Set_Camera_Target(Transform target) => got.Add("Set_Camera_Target " + target.name);
	void CharacterHUD_SetOnOff(bool flag) => got.Add("CharacterHUD_SetOnOff " + flag);
	void Local_Create_Ragdoll(GameObject player) => got.Add("Local_Create_Ragdoll " + player.name);
	void Hunt(int kind) => got.Add("Hunt " + kind);
	void DidLand() => got.Add("DidLand");
	void Death_Boss() => got.Add("Death_Boss");
	void Set_Drop_ALL() => got.Add("Set_Drop_ALL");
	void Set_Death_Data_ALL() => got.Add("Set_Death_Data_ALL");
	void Set_Time_Destroy() => got.Add("Set_Time_Destroy");
	void doHitReaction(Vector3 force) => hit_times.Add(Time.time);
}

/// <summary>Put on a prefab: every copy of it made in the scene.</summary>
public class Spawned : MonoBehaviour
{
	public static readonly List<GameObject> all = new List<GameObject>();

	void Awake() => all.Add(gameObject);
}
