/*
 * Plays the clip at an index on this object's AudioSource, looping or not, or stops it.
 */
using UnityEngine;

[System.Serializable]
public class PlayerSound : MonoBehaviour
{
	public AudioClip[] audioClip;

	public virtual void SetAudioPlay(int index, bool loop)
	{
		AudioSource source = GetComponent<AudioSource>();
		source.clip = audioClip[index];
		source.loop = loop;
		source.Play();
	}

	public virtual void AudioStop()
	{
		GetComponent<AudioSource>().Stop();
	}
}
