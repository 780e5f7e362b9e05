// Stand-in for the push notification plugin: registers nothing and says so in the log.
using UnityEngine;

public static class CPushNotification
{
	public static void Init()
	{
		Debug.Log("CPushNotification: push off, not registered");
	}

	public static void ToggleEnable(bool enable)
	{
		Debug.Log("CPushNotification: push off, enable " + enable + " ignored");
	}

	public static void Destory() {}

	/// <summary>
	/// The push registration ID: none, since nothing registers.
	/// </summary>
	public static string GetAPID()
	{
		return string.Empty;
	}
}
