using UnityEngine;

/// <summary>
/// Plays the game's one-shot sounds and applies the sound and music settings that SaveManager
/// keeps. Sounds follow the listener volume; the music sources ignore it, so music is muted on
/// them instead.
/// </summary>
public class AudioManager : MonoBehaviour
{
	private static AudioManager m_instance;

	private AudioSource m_source;
	private bool m_soundOn = true;
	private float m_volume = 1f;

	/// <summary>
	/// Created on first use and kept across scene loads. SaveManager.Awake uses it, so Awake must
	/// not reach SaveManager.
	/// </summary>
	public static AudioManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				GameObject holder = new GameObject("AudioManager");
				DontDestroyOnLoad(holder);
				m_instance = holder.AddComponent<AudioManager>();
			}
			return m_instance;
		}
	}

	private void Awake()
	{
		// A 2D source for sounds without a position.
		m_source = gameObject.AddComponent<AudioSource>();
		m_source.playOnAwake = false;
		m_source.panLevel = 0;
	}

	/// <summary>
	/// The saved sound setting; setting it saves and applies it.
	/// </summary>
	public bool sound
	{
		get { return SaveManager.instance.settingsSound; }
		set
		{
			SaveManager.instance.settingsSound = value;
			SetSound(value);
		}
	}

	public bool music
	{
		get { return SaveManager.instance.settingsMusic; }
		set
		{
			SaveManager.instance.settingsMusic = value;
			SetMusic(value);
		}
	}

	public void SetSound(bool on)
	{
		m_soundOn = on;
		AudioListener.volume = m_soundOn ? m_volume : 0f;
	}

	/// <summary>
	/// Scales every sound, e.g. 0 while a popup pauses the game; sound switched off stays silent.
	/// </summary>
	public void SetVolumeAllSound(float volume)
	{
		m_volume = volume;
		AudioListener.volume = m_soundOn ? m_volume : 0f;
	}

	/// <summary>
	/// Mutes or unmutes the music sources that exist now; MusicController calls it again for its own.
	/// </summary>
	public void SetMusic(bool on)
	{
		foreach (AudioSource source in FindObjectsOfType(typeof(AudioSource)))
		{
			if (source.ignoreListenerVolume)
				source.mute = !on;
		}
	}

	public static void Play(AudioClip clip)
	{
		Instance.m_source.PlayOneShot(clip);
	}

	public static void PlayAtPoint(AudioClip clip, Vector3 point)
	{
		AudioSource.PlayClipAtPoint(clip, point);
	}
}
