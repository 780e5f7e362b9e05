// Stand-in for the ad banner plugin (CAdManager, CAdManagerConfig): shows no ads and says so in the log.
using UnityEngine;

public static class CAdManagerConfig
{
	public static string AdMarvelSiteIdIPhone;
	public static string AdMarvelSiteIdIPad;
	public static string AdMarvelPartnerId;
}

public static class CAdManager
{
	public enum AdType { BANNER }
	public enum AdPosition { TOP_CENTER }

	public static void Init()
	{
		Debug.Log("CAdManager: ads off, no banner will be shown");
	}

	public static string GetSDKVersion()
	{
		return "none (ads off)";
	}

	public static void Update() {}

	public static void Destroy() {}

	public static void ShowAd(AdType type, AdPosition position)
	{
		Debug.Log("CAdManager: ads off, " + type + " at " + position + " not shown");
	}

	public static void HideAd() {}
}
