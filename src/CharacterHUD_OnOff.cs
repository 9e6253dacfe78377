/*
 * An empty component whose Main method does nothing.
 */
using UnityEngine;

[System.Serializable]
public class CharacterHUD_OnOff : MonoBehaviour
{
	public virtual void Main()
	{
	}
}
