// Stand-in for UnityEngine.Animation, AnimationState and AnimationClip: named clips with lengths whose state times advance each frame and stop at the end (no curves are sampled).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public class AnimationState
	{
		public string name { get; internal set; }
		internal AnimationClip clip;
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		internal bool enabled;
		public float length { get { return clip == null ? 0f : clip.length; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();
		AnimationClip m_clip;
		public bool playAutomatically { get; set; } = true;

		public AnimationClip clip
		{
			get { return m_clip; }
			set { m_clip = value; if (value != null && GetState(value.name) == null) AddClip(value, value.name); }
		}

		public AnimationState this[string name] { get { return GetState(name); } }
		AnimationState GetState(string name) { return states.Find(s => s.name == name); }
		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }

		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { name = newName, clip = clip });
		}

		public bool isPlaying { get { return states.Exists(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = GetState(name); return s != null && s.enabled; }

		public bool Play() { return m_clip != null && Play(m_clip.name); }
		// Stops the other clips; a clip already playing keeps its time.
		public bool Play(string animation)
		{
			AnimationState s = GetState(animation);
			if (s == null) { Debug.Log("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			foreach (AnimationState o in states) if (o != s) { o.enabled = false; o.time = 0f; }
			s.enabled = true;
			return true;
		}
		public void CrossFade(string animation) { Play(animation); }
		/// <summary>
		/// The fade length is ignored and the clip switches at once; Unity blends the weights over
		/// that time.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) { Play(animation); }

		public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0f; } }
		public void Sample() { }

		internal void Advance(float dt)
		{
			foreach (AnimationState s in states)
			{
				if (!s.enabled) continue;
				s.time += dt * s.speed;
				// Every clip stops and rewinds at its end here; in Unity a clip whose wrap mode is
				// Loop or PingPong keeps playing.
				if (s.time >= s.length || s.time < 0f) { s.enabled = false; s.time = 0f; }
			}
		}

		internal override void OnEngineAwake() { if (playAutomatically) Play(); }

		internal override void CopyFrom(Component src, Dictionary<object, object> map)
		{
			Animation a = (Animation)src;
			m_enabled = a.m_enabled; playAutomatically = a.playAutomatically; m_clip = a.m_clip;
			foreach (AnimationState s in a.states)
				states.Add(new AnimationState { name = s.name, clip = s.clip, speed = s.speed });
		}
	}
}
