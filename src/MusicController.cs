/*
 * Plays background music by giving each clip in m_sources its own looping AudioSource and fading
 * each source's volume toward a target over time. A source is started when its volume is raised
 * and stopped once its volume reaches zero. Awake builds the sources, Update advances every fade
 * each frame, and SetMusic or SetVolume start new fades.
 */
using UnityEngine;

public class MusicController : MonoBehaviour
{
	public AudioClip[] m_sources;
	private Clip[] m_clips;
	
	private class Clip
	{
		private AudioSource m_audio;

		private float m_changeTime;
		private float m_timer;
		
		private float m_sourceVolume;
		private float m_targetVolume;

		private bool m_changing;
		
		public Clip(AudioSource audio, AudioClip clip)
		{
			m_audio = audio;
			m_audio.clip = clip;
			m_audio.playOnAwake = false;
			// A pan level of 0 makes the source play as 2D sound, with no positional effect.
			m_audio.panLevel = 0;
			m_audio.rolloffMode = AudioRolloffMode.Linear;
			m_audio.loop = true;
			m_audio.volume = 0;
			m_audio.Stop();
			m_changing = false;
		}
		
		/// <summary>
		/// A request matching the current volume is ignored, even during a fade, and a zero
		/// changeTime applies the volume at once instead of fading.
		/// </summary>
		public void SetVolume(float volume, float changeTime)
		{
			if (Mathf.Approximately(m_audio.volume, volume))
				return;

			if (Mathf.Approximately(changeTime, 0))
			{
				m_audio.volume = volume;
				if (Mathf.Approximately(volume, 0))
					m_audio.Stop();
				else if (!m_audio.isPlaying)
					m_audio.Play();
				m_changing = false;
			}
			else
			{
				// The fade starts from the current volume, so a new request during a fade
				// continues smoothly from wherever the old one had reached.
				m_sourceVolume = m_audio.volume;
				m_targetVolume = volume;
				m_changeTime = changeTime;
				m_timer = 0;
				m_changing = true;
				if (!m_audio.isPlaying)
					m_audio.Play();
			}
		}

		public void Update(float dt)
		{
			if (!m_changing)
				return;
			m_timer += dt;
			if (m_timer >= m_changeTime)
			{
				m_audio.volume = m_targetVolume;
				if (Mathf.Approximately(m_targetVolume, 0))
					m_audio.Stop();
				m_changing = false;
			}
			else
				m_audio.volume = Mathf.Lerp(m_sourceVolume, m_targetVolume, m_timer / m_changeTime);
		}
	}
	
	private static MusicController s_instance = null;
	
	public static MusicController Instance { get { return s_instance; } }
	
	private void Awake()
	{
		s_instance = this;
		
		m_clips = new Clip[m_sources.Length];
		
		for (int n = 0; n < m_sources.Length; n++)
		{
			AudioSource audio = gameObject.AddComponent<AudioSource>();
			// Music volume is then not scaled by the AudioListener volume, and AudioManager
			// applies the player's music setting separately.
			audio.ignoreListenerVolume = true;
			Clip clip = new Clip(audio, m_sources[n]);
			m_clips[n] = clip;
		}
	}
	
	private void Update()
	{
		float dt = Time.deltaTime;
		foreach (Clip clip in m_clips)
			clip.Update(dt);
	}
	
	public void SetMusic(int clipID, float volume, float changeTime)
	{
		// clipID is an index into m_sources and must be within its range.
		m_clips[clipID].SetVolume(volume, changeTime);
		
		AudioManager.Instance.SetMusic(SaveManager.instance.settingsMusic);
	}
	
	public void SetVolume(float volume, float changeTime)
	{
		foreach (Clip clip in m_clips)
			clip.SetVolume(volume, changeTime);
	}

	private void Start()
	{
		if (m_clips.Length > 0)
			SetMusic(0, 0.5f, 4); // 4 seconds to change clip
	}
}
