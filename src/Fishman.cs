/*
 * Holds current and maximum health, both starting at 100.
 */
using UnityEngine;

[System.Serializable]
public class Fishman : MonoBehaviour
{
	public float health = 100;
	public float health_Max = 100;
}
