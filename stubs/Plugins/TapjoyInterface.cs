// Stand-in for the Tapjoy offers plugin: no offer wall, no featured apps, no points; it says so in the log.
using UnityEngine;

public static class TapjoyInterface
{
	public static void Initialize(string appId, string secretKey)
	{
		Debug.Log("TapjoyInterface: offers off, nothing will be shown");
	}

	public static void Update() {}

	public static void Destroy() {}

	public static void OnResume() {}

	public static uint GetServerTapjoyPoints()
	{
		return 0;
	}

	public static void ConsumeServerTapjoyPoints(uint points)
	{
		Debug.Log("TapjoyInterface: offers off, no points to consume");
	}

	public static void OpenTapjoyInterface()
	{
		Debug.Log("TapjoyInterface: offers off, offer wall not shown");
	}

	public static bool CanDisplayInterface()
	{
		return false;
	}

	public static bool InterfaceIsOpen()
	{
		return false;
	}

	public static void queryFeaturedApp() {}

	/// <summary>
	/// True means the featured-app query failed: with offers off it always does.
	/// </summary>
	public static bool getFeaturedAppQueryState()
	{
		return true;
	}

	public static void showFeaturedAppFullScreenAd()
	{
		Debug.Log("TapjoyInterface: offers off, featured app not shown");
	}
}
