/*
 * Keeps one persistent manager that starts and stops the analytics, ad, offerwall, push and store
 * plugins and passes their results to the game. The instance property creates it on first access
 * and keeps it across scene loads; OnDestroy clears the reference, so the next access builds a new
 * one. Each store request resets a completion flag, and InAppPurchaseDelegate sets it back
 * together with an IAPErrorCode, so callers poll the flag and then read the code. Bought product
 * IDs are queued by the delegate and taken one per call by CheckIAPRetrievePurchasedProduct, which
 * applies the matching reward.
 */
using System.Collections.Generic;
using LitJson;
using PlayHaven;
using UnityEngine;

public class GlobalManager : MonoBehaviour
{
    /// <summary>
    /// Result of the last store operation, written by InAppPurchaseDelegate and read through
    /// IAPErrorCodeValue. IAPRequestProductTimeout is produced only by the product data request.
    /// </summary>
    public enum IAPErrorCode
    {
        IAPOperationComplete = 0,
        IAPOperationFailed = 1,
        IAPOperationWeirdCode = 2,
        IAPBuyProductCancel = 3,
        IAPRequestProductTimeout = 4
    };
   
    private static GlobalManager m_Instance;

    /// <summary>
    /// Menu-visit count read from PlayerPrefs in Awake, and 0 when the key is missing. The property
    /// setter changes only this in-memory value and does not save it.
    /// </summary>
    private int featuredAdsCounter;
    /// <summary>
    /// Created in Start and handed to CInAppPurchase.Init; the plugin reports back through it, and
    /// it writes the flags, codes and data into this instance.
    /// </summary>
    public InAppPurchaseDelegate iapPurchaseDelegate;

    /// <summary>
    /// While this is false, IAPRequestProductData also registers each requested ID with
    /// initSingleProduct. Start resets it to false, and nothing in this class sets it to true.
    /// </summary>
    public bool isIAPItemsRegistered = false;

    public bool NeedShowPlayHavenOnGameStart { get;set; }

    /// <summary>
    /// Completion flags. Each is set false when its request is sent and set true by the delegate
    /// once the plugin answers, whatever the outcome.
    /// </summary>
    private bool syncTransactionComplete;
    private bool requestProductComplete;
    private bool buyProductComplete;

    private ICInAppPurchaseProduct[] productsData;

    /// <summary>
    /// True when no PlayHaven request is outstanding. Sending a request clears it, and the error
    /// and dismiss handlers set it again, so only one request can be in flight.
    /// </summary>
    private bool playHavenRequestHandled = true;

    private bool canDisplayFeaturedAds = true;

    /// <summary>
    /// Seconds of waiting left before ShouldTimeOutIAPWaiting reports a timeout; it is refilled to
    /// 60 each time a timeout fires.
    /// </summary>
    private float iapTimeOut = 60.0f;

    // In milliseconds
    private int timeout = 30000;

    private IAPErrorCode iapErrorCode;
    /// <summary>
    /// First-in, first-out queue of bought product IDs, filled by the delegate and emptied by
    /// IAPRetrievePurchasedProduct.
    /// </summary>
    private List<string> m_purchasedProductID = new List<string>();

    /// <summary>
    /// Time.time at Awake; OnApplicationQuit subtracts it to get the session length.
    /// </summary>
    private float m_startTime = 0.0f;
    /// <summary>
    /// Completed-missions count at launch, set by StartNormally or StartWithRemoteNotification. If
    /// neither runs it stays 0, and quitting then reports the full total as this session's count.
    /// </summary>
    private int m_numberMissions = 0;
    
    #region Properties
    public static GlobalManager instance
    {
        get
        {
            // Built on first access on its own GameObject marked DontDestroyOnLoad, so later scene
            // loads keep the same manager.
            if (m_Instance == null)
            {
                GameObject go = new GameObject("GlobalManager");
                DontDestroyOnLoad(go);
                m_Instance = go.AddComponent<GlobalManager>();				
            }
			
            return m_Instance;
        }
    }

    public int FeaturedAdsCounter
    {
        get {
            return featuredAdsCounter;
        }
        set {
            featuredAdsCounter = value;
        }
    }

    public bool bCanDisplayFeaturedAds {
        get {
            return canDisplayFeaturedAds;
        }
        set {
            canDisplayFeaturedAds = value;
        }
    }

    public bool PlayHavenRequestHandled
    {
        get
        {
            return playHavenRequestHandled;
        }
    }
    #endregion
    
    void Awake()
    {
        // Quality settings are applied before any plugin is started.
        QualitySetter.SetupQualitySettings();

        // Starting FlurrySession
        string flurryKey = Configuration.Instance.IS_DEVELOPMENT_BUILD ? Const.FLURRY_API_KEY_DEVELOPMENT : Const.FLURRY_API_KEY_PRODUCTION;
        CFlurry.StartSession(flurryKey);

        // TAP JOY
        TapjoyInterface.Initialize(Const.TAPJOY_GAME_APP_ID, Const.TAPJOY_APP_SECRET_KEY);

        // Getting FeaturedAdsCounter
        featuredAdsCounter = PlayerPrefs.GetInt("FADsF");
        Debug.Log("**** Menu visits count = " + featuredAdsCounter);

        // AD MARVEL
        CAdManagerConfig.AdMarvelSiteIdIPhone = "YOUR_ADMARVEL_IPHONE_SITE_ID";
        CAdManagerConfig.AdMarvelSiteIdIPad = "YOUR_ADMARVEL_IPAD_SITE_ID";
        CAdManagerConfig.AdMarvelPartnerId = "YOUR_ADMARVEL_PARTNER_ID";
        // The site and partner IDs are assigned first, so the configuration is already in place
        // when the ad manager initializes.
        CAdManager.Init();
        Debug.Log("GlobalManager GetSDKVersion() - " + CAdManager.GetSDKVersion());

        // Session length is measured from Awake, not from Start.
        m_startTime = Time.time;
    }

    void Start()
    {
        // IAP
        iapPurchaseDelegate = new InAppPurchaseDelegate(this);

        // The listener is parented under this manager and also marked DontDestroyOnLoad, so it
        // stays as long as the manager does.
        GameObject go = new GameObject("IAPListener");
        go.AddComponent<IAPListenerScript>();
        go.transform.parent = transform;
        DontDestroyOnLoad(go);

        isIAPItemsRegistered = false;

        // The delegate has to exist before Init. The sync requested right after clears
        // syncTransactionComplete until the delegate reports back.
        CInAppPurchase.Init(iapPurchaseDelegate, "YOUR_IAP_PUBLIC_KEY");
        instance.IAPSyncTransactions();

        // PUSH NOTIFICATION
        CPushNotification.Init();
        CPushNotification.ToggleEnable(true);

        // Logging component IDs
        bool is_large_screen = Mathf.Min(Intro.defaultRes.width, Intro.defaultRes.height) >= 600;
        string admarvel_site = is_large_screen ? "YOUR_ADMARVEL_IPAD_SITE_ID" : "YOUR_ADMARVEL_IPHONE_SITE_ID";
        CFlurry.LogCustomEvent("FC_ADMARVEL_ID", admarvel_site);
        CFlurry.LogCustomEvent("FC_TAPJOY_ID", Const.TAPJOY_GAME_APP_ID);

        // The development flag picks the push key and secret in the same way as the analytics key
        // in Awake, and GetComponentIDs repeats the same choice.
        string pushKey = Configuration.Instance.IS_DEVELOPMENT_BUILD ? "YOUR_DEV_PUSH_APP_KEY" : "YOUR_PUSH_APP_KEY";
        string pushSecret = Configuration.Instance.IS_DEVELOPMENT_BUILD ? "YOUR_DEV_PUSH_APP_SECRET" : "YOUR_PUSH_APP_SECRET";
        CFlurry.LogCustomEvent("FC_PUSH_APP", pushKey);
        CFlurry.LogCustomEvent("FC_PUSH_KEY", pushSecret);
    }

    /// <summary>
    /// The ad and offerwall managers are ticked from FixedUpdate, so they advance at the fixed
    /// physics rate rather than once per rendered frame.
    /// </summary>
    void FixedUpdate()
    {
        // AD MARVEL
        CAdManager.Update();

        // TAP JOY
        TapjoyInterface.Update();
    }

    void OnDestroy()
    {
        // Clearing the static reference lets the instance property build a fresh manager after
        // this one is destroyed.
        m_Instance = null;

        // TAP JOY
        TapjoyInterface.Destroy();

        // AD MARVEL
        CAdManager.Destroy();

        // Destroy push notification
        CPushNotification.Destory();
    }

    void OnApplicationQuit()
    {
        // Measuring length of game session in seconds
        float sessionLength = Time.time - m_startTime;

        // Getting number of missions completed during current game session
        int numberMissions = GameStatistics.getValue("completed_missions") - m_numberMissions;
        // Example: a baseline of 5 and a current total of 8 report 3. A current value below the
        // baseline is clamped to 0 instead of sending a negative count.
        if (numberMissions < 0)
        {
            numberMissions = 0;
        }

        // Sending number of missions completed + length of game session
        CFlurry.LogCustomEvent("FC_APP_STOP", sessionLength.ToString(), numberMissions);
        // Also logs soft currency, the current chapter number and hard currency, all read from
        // SaveManager at quit time.
        CFlurry.LogCustomEvent("FC_TOTAL_CURRENCY", SaveManager.instance.softCurrency.ToString(), SaveManager.instance.currentChapter.number, SaveManager.instance.hardCurrency);

        // Stopping FlurrySession
        CFlurry.StopSession();
    }


    // Gamecenter
  
    public void ReportLeaderboard(long score, string leaderboardID)
    {
    }
	
    public void ReportAchievement(int identifier, float percent)
    {
    }
  
    void PlayerDidAuthenticate()
    {
        Debug.Log("GlobalManager. PlayerDidAuthenticate");
        // Achievements are reported only after authentication succeeds.
        GameStatistics.reportAcievements();
    }

    // Push notification
    void SendDeviceTokenToFlurry(string deviceToken)
    {
        Debug.Log("SendDeviceTokenToFlurry = " + deviceToken);
        CFlurry.LogCustomEvent("MWS_EVT_TYPE_DEVICETOKEN", deviceToken);
    }


    // Custom events
    void NotificationsDisable(string deviceToken)
    {
        Debug.Log("GlobalManager. NotificationsDisable");
        // The trailing 0 here and 1 in NotificationsEnable tell the two events apart, since both
        // share the FC_PUSH_TOKEN name.
        CFlurry.LogCustomEvent("FC_PUSH_TOKEN", deviceToken, 0);
    }

    void NotificationsEnable(string deviceToken)
    {
        Debug.Log("GlobalManager. NotificationsEnable");
        CFlurry.LogCustomEvent("FC_PUSH_TOKEN", deviceToken, 1);
    }

    void StartWithRemoteNotification()
    {
        Debug.Log("GlobalManager. StartWithRemoteNotification");

        // Getting current number of completed missions
        m_numberMissions = GameStatistics.getValue("completed_missions");

        // The last argument is 1 here and 0 in StartNormally, which marks whether the launch came
        // from a remote notification.
        CFlurry.LogCustomEvent("FC_APP_START", System.DateTime.Now.ToString(), 1);
    }
            
    void StartNormally()
    {
        Debug.Log("GlobalManager. StartNormally");

        // Getting current number of completed missions
        m_numberMissions = GameStatistics.getValue("completed_missions");

        CFlurry.LogCustomEvent("FC_APP_START", System.DateTime.Now.ToString(), 0);
    }

    //Rating
    public void RateApp(string title, string message)
    {
        Debug.Log("Rate App");

        // The prompt is shown only when a menu exists and the save does not already record the
        // game as rated.
        if(Menu.Instance != null && !SaveManager.instance.gameRated)
        {
            Menu.Instance.RunRatePrompt();
        }
    }

    // Custom events
    void ApplicationDidNotRated()
    {
        CFlurry.LogCustomEvent("FC_GAME_RATED", "No");
    }

    void ApplicationRated()
    {
        CFlurry.LogCustomEvent("FC_GAME_RATED", "Yes");
    }

    #region Tapjoy

    /// <summary>
    /// Thin wrappers that let callers reach TapjoyInterface through the singleton.
    /// </summary>
    public uint GetServerTapjoyPoints()
    {
        return TapjoyInterface.GetServerTapjoyPoints();
    }

    public void ConsumeServerTapjoyPoints(uint serverTapjoyPoints)
    {
        TapjoyInterface.ConsumeServerTapjoyPoints(serverTapjoyPoints);
    }

    public void OpenTapjoyInterface()
    {
        TapjoyInterface.OpenTapjoyInterface();
    }

    public bool CanDisplayTapjoyInterface()
    {
        return TapjoyInterface.CanDisplayInterface();
    }

    public bool TapjoyInterfaceIsOpen()
    {
        return TapjoyInterface.InterfaceIsOpen();
    }

    #endregion Tapjoy

    #region AdMarvel

    /// <summary>
    /// Meant to be called once per frame while waiting on a purchase. While a finished purchase has
    /// no network, it returns false without touching the timer, which freezes the countdown.
    /// </summary>
    public bool ShouldTimeOutIAPWaiting()
    {
        // If the purchase is complete and network is not available
        // then don't time out
        if (instance.IAPBuyProductComplete && !NativeUtils.IsNetworkAvailable())
        {
            return false;
        }

        // Example: with 0.01 s left and a 0.02 s frame, 0.01 - 0.02 < 0, so the timer is refilled
        // to 60 and true is returned. Otherwise the frame time is subtracted and waiting
        // continues.
        if ((iapTimeOut - Realtime.deltaTime) < 0f)
        {
            Debug.Log("*** Timing out IAP ***");

            // Resetting timer
            iapTimeOut = 60.0f;

            return true;
        }

        iapTimeOut -= Realtime.deltaTime;

        return false;
    }

    public void ShowAd()
    {
        Debug.Log("ShowAd");
        CAdManager.ShowAd(CAdManager.AdType.BANNER, CAdManager.AdPosition.TOP_CENTER);
    }

    public void HideAd()
    {
        Debug.Log("HideAd");
        CAdManager.HideAd();
    }

    #endregion AdMarvel

    // PlayHaven
   
    public void OpenPlayHavenInterface()
    {
        // Shares the one-at-a-time gate with SendPlayHavenContentRequest. A request from either
        // method blocks the other until an error or dismiss arrives.
        if(playHavenRequestHandled)
        {
            // Resetting handled flag
            playHavenRequestHandled = false;

            // Sending content request
            ContentRequest request = new ContentRequest(
                                "YOUR_PLAYHAVEN_TOKEN", 
                                "YOUR_PLAYHAVEN_SECRET", 
                                "more_games");
            request.OnError += HandlePlayHavenErrorMoreGames;
            request.OnDismiss += HandlePlayHavenDismiss;
            // Passes true for the flag that SendPlayHavenContentRequest exposes as
            // showsOverlayImmediately.
            request.Send(true);

            Debug.Log("Open PlayHaven interface");
        }
        else
        {
            Debug.Log("Can't open PlayHaven interface because previous PlayHaven request processed");
        }
    }

    /// <summary>
    /// Reopening the gate lets the next request through.
    /// </summary>
    void HandlePlayHavenErrorMoreGames(JsonData errorData)
    {
        // Processing request
        playHavenRequestHandled = true;
        Debug.Log("PlayHaven request more_games failed");
    }

    public void SendPlayHavenContentRequest(string placement, bool showsOverlayImmediately)
    {
        if (playHavenRequestHandled)
        {
            // Resetting handled flag
            playHavenRequestHandled = false;

            // Sending content request
            ContentRequest request = new ContentRequest(
                                "YOUR_PLAYHAVEN_TOKEN",
                                "YOUR_PLAYHAVEN_SECRET", 
                                placement);
            request.OnError += HandlePlayHavenError;
            request.OnDismiss += HandlePlayHavenDismiss;
            request.Send(showsOverlayImmediately);

            Debug.Log("PlayHaven send request " + placement  + " flag = " + showsOverlayImmediately);
        }
        else
        {
            Debug.Log("Can't send PlayHaven request because previous PlayHaven request processed");
        }
    }

    void HandlePlayHavenError(JsonData errorData)
    {
        // Processing request
        playHavenRequestHandled = true;
        Debug.Log("PlayHaven request failed");
    }

    /// <summary>
    /// Dismissal reopens the gate for both request methods.
    /// </summary>
    void HandlePlayHavenDismiss()
    {
        // Processing request
        playHavenRequestHandled = true;
        Debug.Log("PlayHaven dismiss");
    }

    #region In App Purchase

    public void IAPAddPurchasedProductID(string product_id)
    {
        m_purchasedProductID.Add(product_id);
    }

    /// <summary>
    /// Removes and returns the oldest queued ID, or null when the queue is empty. Example:
    /// "a.b.hc_10" comes back as "a.b.HC_10". An ID that contains both parts gets only ".hc"
    /// changed, because that check runs first.
    /// </summary>
    public string IAPRetrievePurchasedProduct()
    {
        string productID = null;
        if (m_purchasedProductID.Count > 0)
        {
            productID = m_purchasedProductID[0];
            m_purchasedProductID.RemoveAt(0);

            if (productID.Contains(".hc"))
            {
                productID = productID.Replace(".hc", ".HC");
            }
            else if (productID.Contains(".sc"))
            {
                productID = productID.Replace(".sc", ".SC");
            }
        }
        return productID;
    }

    /// <summary>
    /// Calls IAP instance method Sync transactions
    /// </summary>
    public void IAPSyncTransactions()
    {
        // When the store is unavailable nothing happens and the completion flag keeps its earlier
        // value.
        if (CInAppPurchase.IsAvailable())
        {
            Debug.Log("IAP -> Sync transaction.");
            syncTransactionComplete = false;
            CInAppPurchase.SyncTransactions();
        }
    }

    /// <summary>
    /// Calls IAP instance method Request product data.
    /// </summary>
    /// <param name="products">IAP products  - the products that interests us about which we will get data.</param> 
    public void IAPRequestProductData(string[] products)
    {
        if (CInAppPurchase.IsAvailable())
        {
            Debug.Log("IAP -> Request product data");
            requestProductComplete = false;
            CInAppPurchase.RequestProductData(products, timeout);
            
            // Registration uses lowercased IDs, the same form IAPBuyProduct sends.
            if (!isIAPItemsRegistered)
            {
                foreach (string sID in products)
                {
                    string id = sID.ToLower();
                    CInAppPurchase.initSingleProduct(id);
                }
            }
        }
    }

    /// <summary>
    /// Calls IAP instance method Buy product.
    /// </summary>
    /// <param name="products">IAP product for which it is necessary to buy - there will be a buy window.</param> 
    public void IAPBuyProduct(string product)
    {
        
        if (CInAppPurchase.IsAvailable())
        {
            // IDs reach the plugin in lowercase; IAPRetrievePurchasedProduct later turns ".hc" and
            // ".sc" back to uppercase.
            product = product.ToLower();
            Debug.Log("IAP -> Buy product = " + product);
            buyProductComplete = false;
            CInAppPurchase.BuyProduct(product);
        }
    }

    /// <summary>
    /// Information about the products.
    /// </summary>
    public ICInAppPurchaseProduct[] IAPGetProductData()
    {
        // May be null: before any request, or after a successful request that returned no valid
        // products.
        return productsData;
    }

    /// <summary>
    /// Sets ProductData
    /// </summary>
    /// <param name="products">IAP products. </param> 
    public void IAPSetProductData(ICInAppPurchaseProduct[] availableProducts)
    {
        productsData = availableProducts;
    }

    public bool IAPRequestDataComplete
    {
        get
        {
            return requestProductComplete;
        }
        set
        {
            requestProductComplete = value;
        }
    }

    public bool IAPBuyProductComplete
    {
        get
        {
            return buyProductComplete;
        }
        set
        {
            buyProductComplete = value;
        }
    }

	public bool IAPSyncTransactionComplete
	{
		get
		{
			return syncTransactionComplete;
		}
		set
		{
			syncTransactionComplete = value;
		}
	}

    public IAPErrorCode IAPErrorCodeValue
    {
        get
        {
            return iapErrorCode;
        }
        set
        {
            iapErrorCode = value;
        }
    }

    /// <summary>
    /// Verification of In app Purchase.
    /// </summary>
    /// <returns>Whether the IAP is available.</returns>
    public bool IAPIsAvailable
    {
        get
        {
            return CInAppPurchase.IsAvailable();
        }
    }
	
    public void BuyHardCurrency10()
    {
        // Calls the plugin directly, so requestProductComplete and buyProductComplete are not
        // reset. The purchase is issued right after the data request, without waiting for its
        // callback.
        if(CInAppPurchase.IsAvailable())
        {
            Debug.Log("InAppPurcjase is available");
            string[] products = {"com.zenmetor.modwarsniper.HC_10"};
            CInAppPurchase.RequestProductData(products, timeout);
            CInAppPurchase.BuyProduct("com.zenmetor.modwarsniper.HC_10");
        }
        else
        {
            Debug.LogWarning("InAppPurchase is NOT available");
        }
    }
    #endregion In App Purchase

    public void OnSuspend(string empty)
    {
        Debug.Log("GlobalManager. OnSuspend");
    }

    void OnApplicationPause(bool pause)
    {
        // A pause stops the analytics session and a resume starts a new one, so time spent in the
        // background is not counted.
        if(pause)
        {
            Debug.Log("*** Stopping Flurry Session ***");
            CFlurry.StopSession();
        }
        else
        {
            Debug.Log("*** Starting Flurry Session ***");
            // Starting FlurrySession
            CFlurry.StartSession("YOUR_FLURRY_API_KEY");
        }
    }

    public void OnResume(string empty)
    {
        Debug.Log("GlobalManager. OnResume");
    }

    #region Reporting
    /// <summary>
    /// Builds a multi-line report of the service IDs in use, with the same
    /// development-or-production choice made in Start and Awake, plus the APID read live from
    /// CPushNotification.
    /// </summary>
    public string GetComponentIDs()
    {
        string flurryKey = Configuration.Instance.IS_DEVELOPMENT_BUILD ? Const.FLURRY_API_KEY_DEVELOPMENT : Const.FLURRY_API_KEY_PRODUCTION;
        string pushKey = Configuration.Instance.IS_DEVELOPMENT_BUILD ? "YOUR_DEV_PUSH_APP_KEY" : "YOUR_PUSH_APP_KEY";
        string pushSecret = Configuration.Instance.IS_DEVELOPMENT_BUILD ? "YOUR_DEV_PUSH_APP_SECRET" : "YOUR_PUSH_APP_SECRET";

        return "TapjoyID: YOUR_TAPJOY_APP_ID\nFlurryID: " + flurryKey + "\nPlayHavenID: YOUR_PLAYHAVEN_TOKEN\nAdManager: IPhoneID = YOUR_ADMARVEL_IPHONE_SITE_ID IPadID = YOUR_ADMARVEL_IPAD_SITE_ID\nAPID: " + CPushNotification.GetAPID() + "\nPushAppID: " + pushKey + "\nPushSecretID: " + pushSecret;
    }
    #endregion


    #region IAP
    public void CheckIAPRetrievePurchasedProduct()
    {
        // Handles at most one queued purchase per call, so it has to be called repeatedly to work
        // through several purchases.
        string purchased_product_id = IAPRetrievePurchasedProduct();

        if (purchased_product_id != null)
        {
            // Matches on exact string equality with iap_product, so the uppercase ".HC" or ".SC"
            // restored by the retrieval step is part of the match.
            IAPItem item = Config.IAP_List.Items.Find(delegate(IAPItem item_) {return item_.iap_product == purchased_product_id; } );
            Debug.Log("applying reward for purchase " + purchased_product_id);
            SaveManager.instance.ApplyReward(item.reward);
        }
    }

    #endregion IAP
}
