// Stand-in for UnityEngine.GameObject: a named, tagged, layered holder of components in the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal bool keep, asset, m_active = true;
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		/// <summary>
		/// Any string can be stored as the tag here, while Unity throws a UnityException when the
		/// tag is not defined in its tag manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.go = this;
			transform.awoken = true;
			comps.Add(transform);
			EngineCore.objects.Add(this);
		}

		// Unity 3 rules: each object has its own active flag; SetActiveRecursively sets it on the whole subtree.
		public bool active
		{
			get { return m_active; }
			set
			{
				if (m_active == value) return;
				m_active = value;
				EngineCore.ActiveChanged(this);
			}
		}
		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform c in transform.children.ToArray()) c.gameObject.SetActiveRecursively(state);
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		public T GetComponent<T>() { foreach (Component c in comps) if (c is T t && !c.destroyed) return t; return default(T); }
		public T GetComponentInChildren<T>() { List<T> l = new List<T>(); Collect(l, false); return l.Count > 0 ? l[0] : default(T); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { List<T> l = new List<T>(); Collect(l, includeInactive); return l.ToArray(); }

		void Collect<T>(List<T> l, bool inactive)
		{
			if (inactive || m_active) foreach (Component c in comps) if (c is T t && !c.destroyed) l.Add(t);
			foreach (Transform ch in transform.children) ch.gameObject.Collect(l, inactive);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			EngineCore.Added(c);
			return c;
		}

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!EngineCore.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject g in EngineCore.SceneObjects())
					if (g.transform.parent == null && g.name == parts[0] && g.m_active) { Transform t = g.transform.Find(parts[1]); if (t != null) return t.gameObject; }
				return null;
			}
			foreach (GameObject g in EngineCore.SceneObjects()) if (g.name == name && g.m_active) return g;
			return null;
		}
		/// <summary>
		/// Any tag string is searched here and an unknown one just gives an empty array, while
		/// Unity throws a UnityException for a tag that is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject g in EngineCore.SceneObjects()) if (g.tag == tag && g.m_active) l.Add(g);
			return l.ToArray();
		}
	}
}
