// Stand-in for UnityEngine.Object: the base of every engine object (name, null-compare after Destroy, Instantiate, Find*).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum HideFlags { HideAndDontSave = 13 }

	public class Object
	{
		static int s_instanceIDs;
		// As the engine's instance ID: objects made in the same order hash the same in every run.
		readonly int m_instanceID = ++s_instanceIDs;
		string m_name;
		internal bool destroyed;
		public virtual string name { get { return m_name; } set { m_name = value; } }
		public HideFlags hideFlags { get; set; }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o == null ? destroyed : o is Object ob && this == ob; }
		public override int GetHashCode() { return m_instanceID; }
		public override string ToString() { return (name ?? "") + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (obj) EngineCore.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
		public static void DestroyImmediate(Object obj) { EngineCore.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static Object Instantiate(Object original) { return EngineCore.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return EngineCore.Clone(original, position, rotation); }

		public static Object FindObjectOfType(Type type) { Object[] a = FindObjectsOfType(type); return a.Length > 0 ? a[0] : null; }
		public static Object[] FindObjectsOfType(Type type) { return EngineCore.FindAll(type, false); }
		public static Object[] FindSceneObjectsOfType(Type type) { return EngineCore.FindAll(type, false); }
	}
}
