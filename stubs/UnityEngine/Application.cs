// Stand-in for UnityEngine.Application: paths, platform (OSXEditor), level loading through the host's scene builders, reachability, URLs, quit.
using System;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public enum SystemLanguage { English = 10 }

	public static class Application
	{
		public static string dataPath { get; internal set; } = Path.Combine(Directory.GetCurrentDirectory(), "Assets");
		public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "UnityEngineStandIn");
		public static RuntimePlatform platform { get { return RuntimePlatform.OSXEditor; } }
		public static bool isEditor { get { return true; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static ThreadPriority backgroundLoadingPriority { get; set; }

		// The content server stand-in: reachable over the local network when CONTENT_ROOT names an existing folder.
		public static NetworkReachability internetReachability
		{
			get
			{
				string root = Environment.GetEnvironmentVariable("CONTENT_ROOT");
				return !string.IsNullOrEmpty(root) && Directory.Exists(root) ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
			}
		}

		// The load happens at the end of the current frame.
		public static void LoadLevel(string name) { Queue(name, false); }
		public static void LoadLevelAdditive(string name) { Queue(name, true); }
		public static AsyncOperation LoadLevelAsync(string name) { return Queue(name, false); }
		static AsyncOperation Queue(string name, bool additive)
		{
			EngineCore.LevelLoad l = new EngineCore.LevelLoad { level = name, additive = additive };
			// A level load replaces one asked for earlier in the same frame.
			if (!additive) EngineCore.levelQueue.RemoveAll(o => !((EngineCore.LevelLoad)o).additive);
			EngineCore.levelQueue.Add(l);
			return l;
		}

		public static void OpenURL(string url) { Debug.Log("[engine] open URL " + url); }

		public static void Quit()
		{
			Debug.Log("[engine] quit");
			if (EngineHost.QuitRequested) return;
			EngineHost.QuitRequested = true;
			EngineCore.Broadcast("OnApplicationQuit", null);
		}
	}
}
