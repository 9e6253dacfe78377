/*
 * Switches every material on each renderer under this object to the shader at the given index.
 */
using UnityEngine;

[System.Serializable]
public class Change_Shader : MonoBehaviour
{
	// 0 normal, 1 transparent.
	public Shader[] shaders;

	public virtual void Set_Shader(int index)
	{
		foreach (Renderer renderer in GetComponentsInChildren(typeof(Renderer)))
		{
			foreach (Material material in renderer.materials)
				material.shader = shaders[index];
		}
	}
}
