// Stand-in for UnityEngine.Component: a part attached to a GameObject, with the GameObject's lookups and shortcuts.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken;
		public GameObject gameObject { get { return go; } }
		internal virtual void OnEngineAwake() { }
		internal virtual void CopyFrom(Component src, System.Collections.Generic.Dictionary<object, object> map)
		{
			EngineCore.CopyFields(this, src, typeof(Component), map, 0);
			if (this is Behaviour b) b.m_enabled = ((Behaviour)src).m_enabled;
		}
		public Transform transform { get { return go == null ? null : go.transform; } }
		public override string name { get { return go == null ? null : go.name; } set { if (go != null) go.name = value; } }
		/// <summary>
		/// Set-only here; Unity's Component.tag can be read as well.
		/// </summary>
		public string tag { set { go.tag = value; } }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
	}
}
