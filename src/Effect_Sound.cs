using UnityEngine;

[System.Serializable]
public class Effect_Sound : MonoBehaviour
{
	public AudioClip[] effect_Sound;

	public virtual void Effect_Sound_Play(int index, bool loop)
	{
		AudioSource source = GetComponent<AudioSource>();
		source.clip = effect_Sound[index];
		source.loop = loop;
		source.Play();
	}

	// Plays only when nothing is playing, so a sound already started is not cut off.
	public virtual void Effect_Sound_Play_isPlaying(int index, bool loop)
	{
		if (!GetComponent<AudioSource>().isPlaying)
			Effect_Sound_Play(index, loop);
	}

	public virtual void Effect_Sound_Stop()
	{
		GetComponent<AudioSource>().Stop();
	}
}
