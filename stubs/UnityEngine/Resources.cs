// Stand-in for UnityEngine.Resources: returns the assets the host registered under a path (EngineHost.RegisterResource), or null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			return path != null && assets.TryGetValue(path, out Object o) && o && systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}
		public static Object[] FindObjectsOfTypeAll(Type type) { return EngineCore.FindAll(type, true); }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}
}
