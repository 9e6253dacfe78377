using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Player_Info : MonoBehaviour
{
	// Every player in the room; the bosses pick their targets from it.
	public static List<GameObject> users_info = new List<GameObject>();

	public virtual void Start()
	{
		users_info.Add(gameObject);
	}

	public virtual void OnDestroy()
	{
		users_info.Remove(gameObject);
	}
}
