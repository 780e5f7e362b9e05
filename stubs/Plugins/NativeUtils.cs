// Stand-in for the native utility bridge: network state from the engine, memory from the process.
using UnityEngine;

public static class NativeUtils
{
	public static bool IsNetworkAvailable()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public static int GetCurrentMemoryBytes()
	{
		return (int)System.Math.Min(System.Environment.WorkingSet, int.MaxValue);
	}
}
