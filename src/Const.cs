/// <summary>
/// Gathers the build's version numbers, file names, content-server URLs, service keys and store
/// IDs, and starts DLC_Manager once with the URL set that matches the build type. The version
/// triple is baked into each versioned URL and into the version string given to DLC_Manager.Init,
/// so changing any part changes which server folders are read. InitDlcIfNeeded reads
/// Configuration.Instance, so the Configuration asset must be loadable from Resources before the
/// first call.
/// </summary>
internal abstract class Const
{
	//
	// Version
	//
	public const int VERSION_MAJOR = 1;
	public const int VERSION_MINOR = 0;
	/// <summary>
	/// With these values the three parts join into 1.0.2 wherever they are concatenated with dots.
	/// </summary>
	public const int VERSION_MICRO = 2;

	//
	// File-related
	//
	public const string SAVE_FILENAME = "modwarsniper_save.dat";
	public const string LOG_FILENAME = "log.txt";

	//
	// DLC-related
	//
	public const string DLC_TOC_FILENAME = "dlc_toc.xml";
	/// <summary>
	/// These content-server bases carry no version; InitDlcIfNeeded passes one of them to
	/// DLC_Manager.Init alongside the versioned TOC URL.
	/// </summary>
	public const string DLC_SERVER_URL_DEVELOPMENT = "http://content-stage.example";
	public const string DLC_SERVER_URL_PRODUCTION = "http://content-live.example";

	/// <summary>
	/// Built once when the class is first used. Adding an int to a string yields text, so 1, 0 and
	/// 2 become the 1.0.2 folder in the path. These fields are not readonly, so code may reassign
	/// them at runtime.
	/// </summary>
	public static string RESDL_URL_DEVELOPMENT = // Use string instead of const so we can concatenate
		"http://content-stage.example/resources/" + VERSION_MAJOR + "." + VERSION_MINOR + "." + VERSION_MICRO + "/stage/";

	public static string RESDL_URL_PRODUCTION = // Use string instead of const so we can concatenate
		"http://content-live.example/resources/" + VERSION_MAJOR + "." + VERSION_MINOR + "." + VERSION_MICRO + "/live/";
	
	public static string DLC_TOC_URL_DEVELOPMENT = // Use string instead of const so we can concatenate 
		"http://content-stage.example/configs/" + VERSION_MAJOR + "." + VERSION_MINOR + "." + VERSION_MICRO + "/stage_android/dlc_toc.xml";

	public static string DLC_TOC_URL_PRODUCTION = // Use string instead of const so we can concatenate
		"http://content-live.example/configs/" + VERSION_MAJOR + "." + VERSION_MINOR + "." + VERSION_MICRO + "/live_android/dlc_toc.xml";

	public const float DLC_UPDATE_TIME_LIMIT_SECONDS = 20;

	public static void InitDlcIfNeeded ()
	{
		// The isInitialized guard lets several scenes call this at start while Init itself runs
		// only once.
		if (!DLC_Manager.instance.isInitialized) {
			// Both URLs follow the same IS_DEVELOPMENT_BUILD flag, so a build never pairs the
			// staging TOC with the live content server or the reverse.
			string dlc_toc_url = Configuration.Instance.IS_DEVELOPMENT_BUILD ?	DLC_TOC_URL_DEVELOPMENT : DLC_TOC_URL_PRODUCTION;
			string dlc_url = Configuration.Instance.IS_DEVELOPMENT_BUILD ?			DLC_SERVER_URL_DEVELOPMENT : DLC_SERVER_URL_PRODUCTION;
			// Gives 1.0.2 for the current constants, matching the folder embedded in the URLs
			// above.
			string cur_ver = VERSION_MAJOR + "." + VERSION_MINOR + "." + VERSION_MICRO;
			
			// The arguments go in this order: TOC filename, TOC URL, content URL, version.
			DLC_Manager.instance.Init (DLC_TOC_FILENAME,dlc_toc_url,dlc_url,cur_ver);
		}
	}
	
	//
	// Forced upgrade
	//
	public const string DLC_FORCED_UPGRADE_URL_DEV = "http://content-stage.example/forced_upgrade/stage_test/fu_data_android.xml";
	public const string DLC_FORCED_UPGRADE_URL_PROD = "http://content-live.example/forced_upgrade/live/fu_data_android.xml";
	
	//
	// Rating
	//
	public const string RATE_APP_URL = "market://details?id=com.example.modwarsniper";
	
	//
	// NearbyAdVerts push
	//  Stage   
	public const string PUSH_APP_KEY_DEVELOPMENT = "YOUR_PUSH_APP_KEY_DEVELOPMENT";   
	public const string PUSH_APP_SECRET_DEVELOPMENT = "YOUR_PUSH_APP_SECRET_DEVELOPMENT";   
	//  Production   
	public const string PUSH_APP_KEY_PRODUCTION = "YOUR_PUSH_APP_KEY_PRODUCTION";   
	public const string PUSH_APP_SECRET_PRODUCTION = "YOUR_PUSH_APP_SECRET_PRODUCTION";
	
	//
	// OpenFeint
	//
	public const string OpenFeint_Name = "Frontline Commando";
	public const string OpenFeint_Key = "YOUR_OPENFEINT_KEY";
	public const string OpenFeint_Secret = "YOUR_OPENFEINT_SECRET";
	public const string OpenFeint_Id = "YOUR_OPENFEINT_ID";
	
	//	Dashboards/Leaderboards
	public const string LEADERBOARD_MISSIONS = "1007617";
	public const string LEADERBOARD_LEVEL = "1007627";
	public const string LEADERBOARD_TOTAL_KILLS = "1007637";
	public const string LEADERBOARD_HEADSHOTS = "1007647";
	public const string LEADERBOARD_MULTIKILLS = "1007657";
	
	//
	// Flurry
	//
	public const string FLURRY_API_KEY_DEVELOPMENT = "YOUR_FLURRY_API_KEY";
	public const string FLURRY_API_KEY_PRODUCTION = "YOUR_FLURRY_API_KEY";
	
	//
	// Tapjoy
	//
	public const string TAPJOY_GAME_APP_ID = "YOUR_TAPJOY_APP_ID";
	public const string TAPJOY_APP_SECRET_KEY = "YOUR_TAPJOY_SECRET_KEY";
	
	//
	// PlayHaven
	//
	public const string PLAYHAVEN_APP_TOKEN = "YOUR_PLAYHAVEN_APP_TOKEN";
	public const string PLAYHAVEN_SECRET_KEY = "YOUR_PLAYHAVEN_SECRET_KEY";
	
	//
	// AdMarvel
	//
	public const string AD_MARVEL_SITE_ID_IPHONE = "YOUR_ADMARVEL_SITE_ID_IPHONE";
	public const string AD_MARVEL_SITE_ID_IPAD = "YOUR_ADMARVEL_SITE_ID_IPAD";
	public const string AD_MARVEL_SITE_ID_INTERSTITIAL = "YOUR_ADMARVEL_SITE_ID_INTERSTITIAL";
	public const string AD_MARVEL_PARTHER_ID = "YOUR_ADMARVEL_PARTNER_ID";
	
	//
	// IAP
	//
	public const string MODWARSNIPER_HC_10 = "com.example.modwarsniper.HC_10";
}
