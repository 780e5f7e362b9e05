// Stand-in for UnityEngine.AudioClip, AudioSource and AudioListener: clips are blank placeholders with a length; a source keeps its
// settings and plays silently, a non-looping clip counting as playing until its length has passed (real time).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		// The host's placeholder for a sound asset.
		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public float length { get; private set; }
	}

	public class AudioSource : Behaviour
	{
		bool m_playing;
		float m_startTime;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; }
		public float panLevel { get; set; }
		public AudioRolloffMode rolloffMode { get; set; }
		public float minDistance { get; set; }
		public float maxDistance { get; set; }
		public bool bypassEffects { get; set; }
		public bool ignoreListenerVolume { get; set; }
		public bool mute { get; set; }

		public bool isPlaying
		{
			get { return m_playing && clip != null && (loop || Time.realtimeSinceStartup - m_startTime < clip.length); }
		}

		public void Play()
		{
			m_playing = true;
			m_startTime = Time.realtimeSinceStartup;
		}

		public void Stop() { m_playing = false; }

		public void PlayOneShot(AudioClip clip) { }

		// A temporary object plays the clip and is destroyed when it ends.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.Play();
			Destroy(go, clip.length);
		}
	}

	public static class AudioListener
	{
		public static float volume { get; set; } = 1f;
	}
}
