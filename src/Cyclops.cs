/*
 * Holds current and maximum health, both starting at 100.
 */
using UnityEngine;

[System.Serializable]
public class Cyclops : MonoBehaviour
{
	public float health = 100;
	public float health_Max = 100;
}
