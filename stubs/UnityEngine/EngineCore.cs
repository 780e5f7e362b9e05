// Stand-in for the engine's player loop: scene object registry, messages by reflection, coroutines, Invoke, Destroy, Instantiate, level loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class EngineCore
	{
		internal class Invocation { public MonoBehaviour mb; public string method; public float at; }

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static List<AsyncOperation> levelQueue = new List<AsyncOperation>();
		static int building;
		static List<Component> awakeQueue = new List<Component>();
		static float fixedAcc;
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();
		static readonly object Skip = new object();

		internal class LevelLoad : AsyncOperation { public string level; public bool additive; }

		internal static void Reset()
		{
			foreach (GameObject g in objects) { foreach (Component c in g.comps) c.destroyed = true; g.destroyed = true; }
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
			scenes.Clear(); levelQueue.Clear(); awakeQueue.Clear(); building = 0; fixedAcc = 0f;
		}

		internal static bool IsAsset(this GameObject g) { return g.transform.root.gameObject.asset; }

		internal static List<GameObject> SceneObjects()
		{
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject g in objects) if (!g.destroyed && !g.IsAsset()) l.Add(g);
			return l;
		}

		static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.awoken && mb.m_enabled && mb.go.m_active && !mb.go.IsAsset(); }

		// ---- messages ----
		static MethodInfo[] Methods(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			if (methods.TryGetValue(key, out MethodInfo[] found)) return found;
			List<MethodInfo> l = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract && !l.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition())) l.Add(m);
			return methods[key] = l.ToArray();
		}

		static MethodInfo Pick(object target, string name, object arg)
		{
			MethodInfo zero = null;
			foreach (MethodInfo m in Methods(target.GetType(), name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) { if (zero == null) zero = m; continue; }
				if (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)) { if (arg != null || zero == null) return m; }
			}
			return zero;
		}

		static object Run(object target, MethodInfo m, object arg)
		{
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		// Calls a method by name (private too); the value is the method's result, or null when there is none.
		internal static object CallWith(object target, string name, object arg)
		{
			MethodInfo m = Pick(target, name, arg);
			return m == null ? null : Run(target, m, arg);
		}

		// Calls a message; a message that returns IEnumerator runs as a coroutine, as Start may.
		internal static bool Call(Component c, string name, object arg = null)
		{
			MethodInfo m = Pick(c, name, arg);
			if (m == null) return false;
			if (Run(c, m, arg) is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, name);
			return true;
		}

		internal static bool Send(GameObject g, string name, object arg)
		{
			if (g.destroyed || !g.m_active || g.IsAsset()) return false;
			bool got = false;
			foreach (Component c in g.comps.ToArray()) if (c is MonoBehaviour && !c.destroyed && Call(c, name, arg)) got = true;
			return got;
		}

		internal static void Broadcast(string name, object arg)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (Live(mb)) Call(mb, name, arg);
		}

		static void ForEach(string name, bool camerasOnly = false)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && Live(mb) && (!camerasOnly || mb.go.GetComponent<Camera>() != null))
				{
					// As in Unity, each script's OnGUI starts from the identity matrix.
					if (name == "OnGUI") GUI.matrix = Matrix4x4.identity;
					Call(mb, name);
				}
		}

		// ---- life cycle ----
		internal static void Added(Component c)
		{
			if (c is MonoBehaviour mb) behaviours.Add(mb);
			if (building > 0) awakeQueue.Add(c); else Wake(c);
		}

		static void Wake(Component c)
		{
			if (c.awoken || c.destroyed || !c.go.m_active || c.go.IsAsset()) return;
			c.awoken = true;
			c.OnEngineAwake();
			if (!(c is MonoBehaviour)) return;
			Call(c, "Awake");
			if (((Behaviour)c).m_enabled && !c.destroyed) Call(c, "OnEnable");
		}

		// Runs a build (scene or clone) with Awake held back until all of it exists, as a scene load does.
		internal static void Build(Action a)
		{
			building++;
			try { a(); }
			finally
			{
				if (--building == 0)
				{
					List<Component> q = new List<Component>(awakeQueue);
					awakeQueue.Clear();
					foreach (Component c in q) Wake(c);
				}
			}
		}

		internal static void ActiveChanged(GameObject g)
		{
			if (g.IsAsset() || g.destroyed) return;
			foreach (Component c in g.comps.ToArray())
			{
				if (!c.awoken) { if (g.m_active) Wake(c); continue; }
				if (!(c is MonoBehaviour mb)) continue;
				if (!g.m_active) StopCoroutines(mb, null);
				if (mb.m_enabled) Call(mb, g.m_active ? "OnEnable" : "OnDisable");
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o.destroyed) return;
			if (o is GameObject g)
			{
				foreach (Transform ch in g.transform.children.ToArray()) DestroyNow(ch.gameObject);
				foreach (Component c in g.comps.ToArray()) if (!(c is Transform)) DestroyNow(c);
				// Lists are cleared before the flags are set: a destroyed object equals null and any other destroyed object.
				objects.Remove(g);
				Transform p = g.transform.parent;
				if (p != null) p.children.Remove(g.transform);
				g.transform.destroyed = true;
				g.destroyed = true;
				return;
			}
			if (o is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
			if (o is Component comp)
			{
				if (comp is MonoBehaviour mb)
				{
					if (mb.awoken && mb.m_enabled && mb.go.m_active) Call(mb, "OnDisable");
					if (mb.awoken) Call(mb, "OnDestroy");
					behaviours.Remove(mb);
				}
				comp.go.comps.Remove(comp);
				comp.destroyed = true;
				return;
			}
			o.destroyed = true;
		}

		// ---- coroutines and Invoke ----
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
		{
			Coroutine co = new Coroutine { mb = mb, routine = routine, method = method };
			if (routine == null) { co.done = true; return co; }
			if (!mb.go.m_active) { Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!"); co.done = true; return co; }
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			co.frame = Time.frameCount;
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more || co.done)
			{
				co.done = true;
				coroutines.Remove(co);
				// A coroutine that waits on this one goes on in the same frame, as in Unity.
				foreach (Coroutine waiter in coroutines.ToArray()) if (waiter.wait == co && !waiter.done && !waiter.mb.destroyed) Advance(waiter);
				return;
			}
			object w = co.routine.Current;
			if (w is WaitForSeconds ws) co.until = Time.time + ws.seconds;
			if (w is IEnumerator nested) w = StartCoroutine(co.mb, nested, null);
			co.wait = w;
		}

		static bool Ready(Coroutine co)
		{
			object w = co.wait;
			if (co.frame == Time.frameCount) return false;
			if (w is WaitForSeconds) return Time.time >= co.until;
			if (w is Coroutine c) return c.done;
			if (w is WWW www) return www.isDone;
			if (w is AsyncOperation op) return op.isDone;
			return true;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.mb.destroyed) { co.done = true; coroutines.Remove(co); continue; }
				if (co.mb.go.m_active && Ready(co)) Advance(co);
			}
		}

		internal static void StopCoroutines(MonoBehaviour mb, string method)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.mb == mb && (method == null || co.method == method)) { co.done = true; coroutines.Remove(co); }
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (!invokes.Contains(i)) continue;
				if (i.mb.destroyed) { invokes.Remove(i); continue; }
				if (Time.time < i.at) continue;
				invokes.Remove(i);
				if (!Call(i.mb, i.method)) Debug.LogError("Trying to Invoke method: " + i.mb.GetType().Name + "." + i.method + " couldn't be called.");
			}
		}

		// ---- frame ----
		internal static void Step(float dt)
		{
			Time.BeginFrame(dt);
			Input.BeginFrame();
			RunStarts();
			float frameDelta = Time.deltaTime;
			fixedAcc += frameDelta;
			for (int n = 0; fixedAcc >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f; n++)
			{
				fixedAcc -= Time.fixedDeltaTime;
				// After 20 fixed steps in one frame, the leftover time is dropped; Unity instead
				// bounds the catch-up with Time.maximumDeltaTime.
				if (n >= 20) { fixedAcc = 0f; break; }
				Time.deltaTime = Time.fixedDeltaTime;
				ForEach("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
			}
			Time.deltaTime = frameDelta;
			RunStarts();
			ForEach("Update");
			RunCoroutines();
			RunInvokes();
			foreach (GameObject g in SceneObjects())
				if (g.m_active) foreach (Component c in g.comps.ToArray()) if (c is Animation a && a.m_enabled) a.Advance(Time.deltaTime);
			ForEach("LateUpdate");
			ForEach("OnPostRender", true);
			// OnGUI runs once per script per frame here; Unity calls it several times a frame,
			// once for each GUI event such as layout and repaint.
			ForEach("OnGUI");
			GUI.EndFrame();
			EngineHost.ClickedLabel = null;
			foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
				if (d.Value <= Time.time) { destroyQueue.RemoveAll(x => ReferenceEquals(x.Key, d.Key) && x.Value == d.Value); DestroyNow(d.Key); }
			while (levelQueue.Count > 0)
			{
				LevelLoad l = (LevelLoad)levelQueue[0];
				levelQueue.RemoveAt(0);
				LoadLevelNow(l.level, l.additive);
				l.isDone = true;
			}
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.started && Live(mb)) { mb.started = true; Call(mb, "Start"); }
		}

		internal static void LoadLevelNow(string level, bool additive)
		{
			if (!scenes.TryGetValue(level, out Action build))
			{
				Debug.LogError("Level '" + level + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (!additive)
			{
				foreach (GameObject g in objects.ToArray())
					if (!g.destroyed && g.transform.parent == null && !g.keep && !g.asset) DestroyNow(g);
			}
			EngineHost.Log?.Invoke("[engine] load level " + level + (additive ? " (additive)" : ""));
			Build(build);
		}

		// ---- Find ----
		internal static Object[] FindAll(Type type, bool all)
		{
			List<Object> l = new List<Object>();
			foreach (GameObject g in objects)
			{
				if (g.destroyed || (!all && (g.IsAsset() || !g.m_active))) continue;
				if (type.IsInstanceOfType(g)) l.Add(g);
				foreach (Component c in g.comps) if (type.IsInstanceOfType(c) && !c.destroyed) l.Add(c);
			}
			if (all || (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject)))
				foreach (Object o in Resources.assets.Values) if (type.IsInstanceOfType(o) && !(o is GameObject) && !l.Contains(o) && !o.destroyed) l.Add(o);
			Object[] a = (Object[])Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), l.Count);
			for (int i = 0; i < a.Length; i++) a[i] = l[i];
			return a;
		}

		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		internal static Type FindType(string name, Type baseType)
		{
			if (types.TryGetValue(name, out Type t)) return t;
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
				foreach (Type x in asm.GetTypes())
					if (x.Name == name && baseType.IsAssignableFrom(x)) return types[name] = x;
			throw new ArgumentException("Class '" + name + "' not found");
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (!original) throw new ArgumentException("The thing you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>();
			List<KeyValuePair<Component, Component>> made = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneTree(src, null, map, made);
			root.name = src.name + "(Clone)";
			root.transform.localPosition = pos ?? src.transform.position;
			root.transform.localRotation = rot ?? src.transform.rotation;
			foreach (KeyValuePair<Component, Component> kv in made) kv.Value.CopyFrom(kv.Key, map);
			Build(() => { foreach (KeyValuePair<Component, Component> kv in made) Added(kv.Value); });
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> made)
		{
			GameObject g = new GameObject(src.name);
			g.layer = src.layer; g.tag = src.tag; g.m_active = src.m_active;
			Transform t = g.transform, st = src.transform;
			if (parent != null) { t.SetParentRaw(parent); }
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			map[src] = g; map[st] = t;
			foreach (Component c in src.comps)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g;
				g.comps.Add(n);
				map[c] = n;
				made.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform ch in st.children.ToArray()) if (!ch.destroyed) CloneTree(ch.gameObject, t, map, made);
			return g;
		}

		// Copies the fields Unity would serialize: all of the engine's own, and a script's public or [SerializeField] ones.
		internal static void CopyFields(object dst, object src, Type stop, Dictionary<object, object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != stop && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				if (engine && (t == typeof(Behaviour) || t == typeof(MonoBehaviour))) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!engine && (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || !Serializable(f.FieldType))) continue;
					object v = CopyValue(f.GetValue(src), map, engine, depth);
					if (v != Skip) f.SetValue(dst, v);
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static object CopyValue(object v, Dictionary<object, object> map, bool engine, int depth)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			if (v is Array a)
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object e = CopyValue(a.GetValue(i), map, engine, depth + 1); n.SetValue(e == Skip ? null : e, i); }
				return n;
			}
			if (engine) return v;
			if (depth > 7) return Skip;
			if (v is IList list && v.GetType().IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in list) { object x = CopyValue(e, map, false, depth + 1); n.Add(x == Skip ? null : x); }
				return n;
			}
			// The copy takes the value's runtime type, and a null field stays null; Unity's
			// serializer writes such fields by their declared type and fills a null serializable
			// class field with a new instance.
			object copy = v.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(v.GetType(), true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType());
			CopyFields(copy, v, null, map, depth + 1);
			return copy;
		}
	}
}
