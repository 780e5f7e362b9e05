// Stand-in for UnityEngine.Debug: log lines go through EngineHost.Log (default: the console); drawing calls do nothing.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Always true here; Unity reports whether the player is a development build.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { EngineHost.Log?.Invoke(message == null ? "Null" : message.ToString()); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Log("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Log("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		internal static void LogException(Exception exception) { Log("Exception: " + exception); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void Break() { }
	}
}
