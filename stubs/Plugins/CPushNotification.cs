// Stand-in for the push notification plugin: registers nothing and says so in the log; reports a normal launch.
using UnityEngine;

public static class CPushNotification
{
	/// <summary>
	/// As the device's plugin does, tells the GlobalManager object how the app was launched: normally,
	/// since no notification can arrive.
	/// </summary>
	public static void Init()
	{
		Debug.Log("CPushNotification: push off, not registered");
		GameObject.Find("GlobalManager").SendMessage("StartNormally", null);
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
