// Stand-in for the Flurry analytics plugin: sends nothing, only logs what it would have sent.
using UnityEngine;

public static class CFlurry
{
	public static void StartSession(string apiKey)
	{
		Debug.Log("CFlurry: analytics off, no session started");
	}

	public static void StopSession()
	{
		Debug.Log("CFlurry: analytics off, no session to stop");
	}

	public static void LogCustomEvent(string eventId, string info)
	{
		Debug.Log("CFlurry: analytics off, event not sent: " + eventId + " " + info);
	}

	public static void LogCustomEvent(string eventId, string info, int value)
	{
		LogCustomEvent(eventId, info + " " + value);
	}

	public static void LogCustomEvent(string eventId, string info, int value, int value2)
	{
		LogCustomEvent(eventId, info + " " + value + " " + value2);
	}
}
