/*
 * Plays the player's low-health beep as a looping sound on an audio source that Start creates, so
 * StartBeep and StopBeep only work after Start has run.
 */
using UnityEngine;

public class LowHealthBeep : MonoBehaviour
{
	private AudioSource m_audio;

	private void Start()
	{
		m_audio = gameObject.AddComponent<AudioSource>();
		m_audio.bypassEffects = true;
		m_audio.playOnAwake = false;
		m_audio.loop = true;
		m_audio.clip = PlayerBehaviour.Data.LowHealthBeep;
	}

	public void StartBeep()
	{
		m_audio.Play();
	}

	public void StopBeep()
	{
		m_audio.Stop();
	}
}
