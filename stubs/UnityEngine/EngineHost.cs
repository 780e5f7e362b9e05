// Stand-in for the part of the Unity player that a host program drives: paths, scenes, Resources assets, frame steps, input and log hooks.
using System;

namespace UnityEngine
{
	public static class EngineHost
	{
		// Receives every Debug.Log line ("Warning: "/"Error: "/"Exception: " prefixed); set to null to silence.
		public static Action<string> Log = Console.WriteLine;
		// The label of the OnGUI button that counts as clicked during the next frame's OnGUI (GUI.PendingClick); dropped after that OnGUI pass.
		public static string ClickedLabel { set { GUI.PendingClick = value; } }
		// Set by Application.Quit.
		public static bool QuitRequested;

		public static void SetPaths(string dataPath, string persistentDataPath)
		{
			Application.dataPath = dataPath;
			Application.persistentDataPath = persistentDataPath;
			PlayerPrefs.Reload();
		}

		// The builder creates the scene's objects; Awake runs for all of them once it returns.
		public static void RegisterScene(string name, Action build) { EngineCore.scenes[name] = build; }
		public static void RegisterResource(string path, Object asset) { Resources.assets[path] = asset; }

		// A GameObject that is an asset (prefab), or a child of one: not in the scene, no messages; Instantiate makes live copies.
		public static GameObject CreatePrefab(string name, GameObject parent = null)
		{
			GameObject g = new GameObject(name);
			if (parent == null) g.asset = true; else g.transform.parent = parent.transform;
			return g;
		}

		public static void LoadScene(string name) { EngineCore.LoadLevelNow(name, false); }

		public static void Step(float dt) { EngineCore.Step(dt); }

		// Sends a message (e.g. OnApplicationPause with true) to every enabled behaviour on an active object.
		public static void Broadcast(string message, object value) { EngineCore.Broadcast(message, value); }

		public static void SetMouse(Vector3 position, bool pressed) { Input.SetMouse(position, pressed); }
		public static void PressKey(KeyCode key) { Input.PressKey(key); }

		// Forgets every object, scene, asset, coroutine, pending input and the clock (PlayerPrefs stay on disk).
		public static void Reset()
		{
			EngineCore.Reset();
			Resources.assets.Clear();
			Time.Reset();
			Input.Reset();
			Screen.SetResolution(960, 640, true);
			PlayerPrefs.Reload();
			ClickedLabel = null;
			QuitRequested = false;
		}
	}
}
