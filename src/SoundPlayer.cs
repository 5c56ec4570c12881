/*
 * Plays one clip from m_SoundArray, chosen by index, at the given volume on this object's
 * AudioSource; each call replaces the clip playing before.
 */
using UnityEngine;

public class SoundPlayer : MonoBehaviour {
	
	public AudioClip[] m_SoundArray;
	// Use this for initialization
	void Start () {
	
	}
	

	void Update () {
	
	}

	public void SoundPlayerPlay(int iIndex, float fVolume)
	{
		audio.clip = m_SoundArray[iIndex];
		audio.volume = fVolume;
		audio.Play();
	}	

}
