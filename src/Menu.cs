/*
 * Runs the game's main menu. A singleton MonoBehaviour loads a Scaleform movie in Awake, and the
 * movie calls back through OnScaleformCommand, which splits a command's argument string on spaces
 * and dispatches it to handlers that read or change SaveManager, Config and GlobalManager state.
 * Handlers answer the movie by invoking its ActionScript functions through CallScaleform. Request
 * handlers set flags that Update polls every frame, covering product data, finished purchases and
 * featured-ad readiness, while FixedUpdate credits server points. The public OnBecomeVisible
 * decides, in a fixed order, between a mission outro, a chapter-up sequence, popups and ads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class Menu : MonoBehaviour
{
    //////// constants ///////////////////////////////////////////
    private const string MEDKIT_ID = "medikit_01";
    private const string AIRSTRIKE_01_ID = "airstrike_01";
    /// <summary>
    /// Granted as one free item by CheckForNextChapter when the new chapter defines no unlocked
    /// item, and named on the chapter screen instead.
    /// </summary>
    private const string AIRSTRIKE_02_ID = "airstrike_02";
    private const string AIRSTRIKE_03_ID = "airstrike_03";

    //////// singleton ///////////////////////////////////////////
    private static Menu m_Instance = null;
    /// <summary>
    /// Awake stores the instance here and OnDestroy clears it, so Instance is null before Awake
    /// runs and after the menu is destroyed.
    /// </summary>
    public static Menu Instance
    {
        get { return m_Instance; }
    }
    
    //////// scaleform communication /////////////////////////////
    private ScaleformMovie m_movie;
    /// <summary>
    /// Every InvokeAS call writes its return value into this one slot, so it only ever holds the
    /// result of the latest call.
    /// </summary>
    private object m_scaleformResult;

    //////// data ////////////////////////////////////////////////
    string m_currentWeaponID;
    /// <summary>
    /// Map background: ScrollMap moves it, EnableMap toggles its renderer and resets its x and y,
    /// and OnApplicationPause reads its renderer flag as the map-visible test.
    /// </summary>
    public Transform m_mapBackgroundTr;
    /// <summary>
    /// Base file names without extension; Awake picks one by platform, then adds ".bytes" and a
    /// folder prefix.
    /// </summary>
    public string EditorMenuResourceName;
    public string DeviceMenuResourceName;
    /// <summary>
    /// Number of OnBecomeVisible calls counted before a featured ad is tried; Awake lowers it to 5
    /// in debug builds.
    /// </summary>
    public int FeaturedAdsFrequency = 25;
    /// <summary>
    /// Store item whose IAP suggestions were asked for while product data was not ready; Update
    /// sends the suggestions once the data arrives, then clears it.
    /// </summary>
    StoreItem m_itemIapsAreRequestedFor;
    /// <summary>
    /// IAP item of the last purchase started from a panel; Update reads it to log a cancelled or
    /// failed purchase.
    /// </summary>
    IAPItem m_buyItem;
    /// <summary>
    /// True while product data is being fetched for the bank; Update keeps re-requesting until the
    /// fetch succeeds.
    /// </summary>
    bool m_waitingBankItems;
    /// <summary>
    /// True from the moment a panel starts a purchase until Update sees it complete or the network
    /// drop.
    /// </summary>
    bool m_waitingIAPpurchase;
    float m_iapSimulationRequestTimeLeft;

    //////// utils ////////////////////////////////////////////////
    PixelPerfectCamera m_PCamera;
    /// <summary>
    /// Set only by EnableMap, where it mirrors whether the map is enabled.
    /// </summary>
    bool m_canSendPlayHavenRequest = false;
    /// <summary>
    /// Becomes true on the first OnBecomeVisible call; EnableMap and OnApplicationPause check it
    /// before showing ads or popups.
    /// </summary>
    bool m_menuVisible = false;
    /// <summary>
    /// State of the featured-app polling in Update: true means a new query must be sent, false
    /// means a query is pending.
    /// </summary>
    bool requestFeaturedApp = true;

    //////// MonoBehaviour methods ///////////////////////////////
  
    private void Awake()
    {
        // Debug builds try featured ads after 5 visits instead of the inspector value.
        if (Debug.isDebugBuild)
            FeaturedAdsFrequency = 5;

        m_Instance = this;

        // The game state is saved as soon as the menu wakes, before any menu data is loaded.
        SaveManager.instance.Save();

        // query featured app
        ResetProductData();              

        m_movie = gameObject.AddComponent< ScaleformMovie >();
        m_movie.ScaleMode = ScaleformScaleMode.NoBorder;
        string filename;
        // The Windows editor, Android and iPad 2 use the editor resource name; every other
        // platform uses the device one.
        if (Application.platform == RuntimePlatform.WindowsEditor 
            || Application.platform == RuntimePlatform.Android
            || QualitySetter.IPad2Device)
        {
            filename = EditorMenuResourceName;
        }
        else
        {
            filename = DeviceMenuResourceName;
        }
        filename += ".bytes";
        // The folder prefix is then chosen per platform; for example, a device name "menu" on
        // iPhone becomes "Raw/menu.bytes", and on a desktop player "StreamingAssets/menu.bytes".
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            filename = "Raw/" +filename;
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            // On Android the name built above is replaced by a fixed file in the persistent data
            // folder, so the resource name fields have no effect there.
            filename = Application.persistentDataPath + "/editor_menu.bytes";
        }
        else
        {
            filename = "StreamingAssets/" +filename;
        }
        // Only logs whether the path exists; LoadFile is called either way.
        Debug.Log("filename: " + filename + " exists:" + File.Exists(filename));

        m_movie.LoadFile(filename);
        // Commands the movie sends from now on are routed to OnScaleformCommand.
        m_movie.CallbackDelegate = OnScaleformCommand;

        // Needs a scene object named MapCamera with a PixelPerfectCamera; ScrollMap uses its
        // reference height and world units per pixel.
        m_PCamera = GameObject.Find("MapCamera").GetComponent<PixelPerfectCamera>();
    }

    void Start()
    {
        // Tells the movie which platform label to use: the debug label for development builds, the
        // plain one otherwise.
        if (Configuration.Instance.IS_DEVELOPMENT_BUILD)
        {
            Debug.Log("set unity platform - debug");
            CallScaleform("_global.setUnityPlatform", "unity_debug");
        }
        else
        {
            Debug.Log("set unity platform - release");
            CallScaleform("_global.setUnityPlatform", "unity");
        }

        GlobalManager.instance.IAPSyncTransactions();

        // debug tutorial
        if ( Main_Test_Script.dbg_run_menu_tutorial )
        {
            // The debug flag and a pending second tutorial mission both start the tutorial; if
            // both are set, startTutorial is called twice.
            CallScaleform("_global.startTutorial", string.Empty);
        }

        if ( SaveManager.instance.needToLoadSecondTutorialMission )
        {
            CallScaleform("_global.startTutorial", string.Empty);
        }

        // On return from a won mission that has outro text, music is switched off here while
        // OnBecomeVisible shows the outro; resume_music_if_paused or mission_outro_closed turns it
        // back on.
        if (SessionData.instance.missionData != null && SessionData.instance.isWon &&
            SessionData.instance.missionData.description_outro != string.Empty)
        {
            MusicController.Instance.enabled = false;
        }
    }

    /// <summary>
    /// Marks IAP product data as not loaded and clears it, so the next RequestBankItems or
    /// RequestIapsForItem sees IAPRequestDataComplete false and fetches again.
    /// </summary>
    void ResetProductData()
    {
        GlobalManager.instance.IAPRequestDataComplete = false;
        GlobalManager.instance.IAPSetProductData(null);
    }
    /// <summary>
    /// Unity calls this with true when the app goes to the background and false when it returns;
    /// all refresh work is done on true, and the return only forwards Tapjoy notifications.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // Product data is cleared on every pause, but a new fetch is started here only when
            // IAP is reported unavailable; RequestBankItems also resends the bank at once.
            ResetProductData();

            // request bank items data if user was playing game
            if (!GlobalManager.instance.IAPIsAvailable)
                RequestBankItems();
        }

        if (pause)
        {
            // The forced-upgrade or game-finished popup is shown only after the menu has been
            // visible and while the map is rendered.
            if( m_menuVisible && m_mapBackgroundTr.renderer.enabled )
            {
                CheckForcedUpgradeOrGameFinished();
            }

            // start update config from server
            DLC_Manager.instance.StartUpdatingFromServerAll();
        }


        if (!pause)
        {
            // process tapjoy notifications
            TapjoyInterface.OnResume();
        }
    }

    /// <summary>
    /// Arguments arrive as one string split on single spaces, so ids cannot contain spaces. Cases
    /// that index s[n] need at least n+1 tokens, and int.Parse or float.Parse throw on non-numeric
    /// tokens; only the analytics and panel_action cases check the token count first. Unknown
    /// commands fall through the switch and do nothing.
    /// </summary>
    void OnScaleformCommand(string command, string args)
    {
        // debug_log is left out here so its text is logged once, with its own prefix, in the case
        // below.
        if (command != "debug_log")
            Debug.Log("OnScaleformCommand, \"" + command + "\" " + args);
        switch (command)
        {
            case "debug_log":
                Debug.Log("[Scaleform]: " + args);
                break;
            case "get_locations":
                SendLocationsData();
                break;
            case "get_location_mission":
                // Expects "locationID missionType", for example "loc3 elite".
                string[] s = args.Split(' ');
                SendLocationMissionData(s[0], s[1]);
                break;
            case "mission_screen_closed":
                MenuSounds.StopVoiceover();
                break;
            case "resume_music_if_paused":
                MusicController.Instance.enabled = true;
                break;
            case "mission_outro_closed":
                MenuSounds.StopVoiceover();
                // After an outro closes, a pending chapter-up takes priority; otherwise music is
                // resumed only when a forced-upgrade or game-finished popup was shown.
                if (!CheckForNextChapter())
                  if (CheckForcedUpgradeOrGameFinished())
                    MusicController.Instance.enabled = true;
                break;
            case "log_analytics":
                s = args.Split(' ');
                if (s.Length == 2)
                    LogAnalytics(s[0], s[1]);
                break;
            case "log_analytics_buyiap":
                s = args.Split(' ');
                if (s.Length == 2)
                    LogAnalyticsBuyIAP(s[0], s[1]);
                break;
            case "log_analytics_buyweapon":
                s = args.Split(' ');
                if (s.Length == 2)
                    LogAnalyticsBuyWeapon(s[0], s[1]);
                break;
            case "play_location_mission":
                s = args.Split(' ');
                PlayLocationMission(s[0], s[1]);
                break;
            case "on_open_store":
                OnOpenStore(args);
                break;
            case "get_all_store_data":
                SendAllStoreData();
                break;
            case "get_texts":
                SendTexts();
                break;
            // Sends stats, backpack and settings in that order, all in answer to one request.
            case "get_player_info":
                SendPlayerInfo();
                SendPlayerBackpack();
                SendSettings();
                break;
            case "setting_switched":
                s = args.Split(' ');
                SwitchSetting(s[0], s[1]);
                break;
            case "update_store_item":
                // SetStoreItem returns on a null item, so an unknown id sends nothing.
                SetStoreItem(Config.store.GetItemByID(args));
                break;
            case "get_free_gold":
                RunTapjoy();
                break;
            case "get_more_games":
                // Opens the publisher search in the Android store app through a market: URI.
                Application.OpenURL("market://search?q=pub:%22Example%20Studio%22");
                break;
            case "request_iaps_for_item":
                s = args.Split(' ');
                // The quantity token picks the store entry whose id and quantity both match.
                RequestIapsForItem(s[0], int.Parse(s[1]));
                break;
            case "request_bank_items":
                RequestBankItems();
                break;
            case "openfeint_pressed":
                OnOpenfeintPressed();
                break;
            case "equip_weapon":
                s = args.Split(' ');
                EquipWeapon(s[0], int.Parse(s[1]));
                break;
            case "request_exitprompt":
                RunExitPrompt();
                break;
            case "get_weapon_data":
                Assert.Test(false);
                SendWeaponData(args);
                break;
            case "buy_equip":
                s = args.Split(' ');
                // Expects "id quantity priceSoft priceHard"; the prices come from the movie, not
                // from the store config.
                BuyEquip(s[0], int.Parse(s[1]), int.Parse(s[2]), int.Parse(s[3]));
                break;
            case "buy_weapon":
                s = args.Split(' ');
                // Expects "weaponID priceSoft priceHard".
                BuyWeapon(s[0], int.Parse(s[1]), int.Parse(s[2]));
                break;
            case "buy_upgrades":
                // Trim removes leading and trailing spaces so no empty ids appear at the ends; the
                // first token is the weapon id and the rest are part ids.
                BuyUpgrades(args.Trim().Split(' '));
                break;
            case "buy_pack":
                s = args.Split(' ');
                BuyPack(s[0], int.Parse(s[1]), int.Parse(s[2]));
                break;
            case "buy_bank_item":
                BuyBankItem(args);
                break;
            case "scroll_map":
                s = args.Split(' ');
                // The background moves by the scaled delta, while the movie is sent the raw pixel
                // values.
                ScrollMap(float.Parse(s[0]), float.Parse(s[1]));
                CallScaleform("_root.MoveMap", float.Parse(s[0]), float.Parse(s[1]));
                break;
            case "enable_map":
                // Any positive integer enables the map; zero or a negative value disables it.
                bool map_enabled = int.Parse(args) > 0;
                EnableMap(map_enabled);
                break;
            case "message_box_button_pressed":
                s = args.Split(' ');
                int button;
                // TryParse leaves button at 0 for a non-numeric token, and 0 matches none of the
                // button-1 branches in OnMessageBoxButtonPressed.
                int.TryParse(s[0], out button);
                OnMessageBoxButtonPressed(button, s[1]);
                break;
            case "debug_button":
                Debug_Button();
                break;
            case "play_sound":
                MenuSounds.Play(args);
                break;
            case "panel_action":
                s = args.Split(' ');
                // Needs at least three tokens; any extra tokens are ignored.
                if (s.Length >= 3)
                    OnPanelAction(s[0], s[1], s[2]);
                break;
        }
    }

    /// <summary>
    /// Shows the banner ad with the map and hides it when the map is hidden, but only once the menu
    /// has been visible and no boss or second tutorial mission is pending.
    /// </summary>
    void EnableMap(bool map_enabled)
    {
        Debug.Log("EnableMap = "+map_enabled+" ®");
        m_mapBackgroundTr.renderer.enabled = map_enabled;


        m_canSendPlayHavenRequest = map_enabled;

        if (m_menuVisible && 
            !SaveManager.instance.needToLoadBossTutorialMission &&
            !SaveManager.instance.needToLoadSecondTutorialMission)
        {
            if( map_enabled ) GlobalManager.instance.ShowAd ();
            else GlobalManager.instance.HideAd();
        }

        //если на карте вылезет уведомление из проги, тут все поломается. поэтому фиксим это :3
        Vector3 fixpos = new Vector3(0, 0, m_mapBackgroundTr.transform.localPosition.z);
        // Only z is kept, so any offset built up by ScrollMap is reset to the origin every time
        // the map is switched on or off.
        m_mapBackgroundTr.transform.localPosition = fixpos;
    }
        
    private void OnDestroy()
    {
        // Clears Instance so callers see null once this menu is gone.
        m_Instance = null;
    }
    //////// private methods ///////////////////////////////
    void CallScaleform(string functionName, params object[] values)
    {
        // Every call into the movie goes through here and shares the one result slot.
        m_movie.InvokeAS(functionName, ref m_scaleformResult, values);
    }

    /// <summary>
    /// For each location, the current mission is sent unless it is locked, then the elite mission
    /// if there is one, and finally the end of the list is signalled. The elite entry gets the
    /// current mission index plus one; for example, index 2 is sent as 3. currentMission must not
    /// be null for any location.
    /// </summary>
    void SendLocationsData()
    {
        List<LocationData> locations = Config.instance.allLocationData;
        foreach (LocationData locdata in locations)
        {
            MissionData current_mission = locdata.currentMission;
            // Boss missions are tagged "boss" and all others "normal".
            string type = current_mission.isBossMission ? "boss" : "normal";
            if ( !current_mission.locked )
                CallScaleform("_root.addMission", locdata.location_id, current_mission.title, locdata.title, locdata.map_slot_index, SaveManager.instance.GetLocationCurrentMissionIndex(locdata.location_id), type);

            current_mission = locdata.eliteMission;
            if(current_mission != null)
                CallScaleform("_root.addMission", locdata.location_id, current_mission.title, locdata.title, locdata.map_slot_index, SaveManager.instance.GetLocationCurrentMissionIndex(locdata.location_id)+1, "elite");
        }
        CallScaleform("_root.onAllMissionsAdded");

        // for some unknown reason, we cant close loading screen in OnAwake
        // so we close it here
        SceneLoader.CloseLoadingScreen();
    }

    /// <summary>
    /// missionType "elite" picks the elite mission and any other value the current one; the intro
    /// voiceover plays only when the mission defines one.
    /// </summary>
    void SendLocationMissionData(string locationID, string missionType)
    {
        LocationData location = Config.instance.GetLocationDataForID(locationID);
        MissionData data;
        if (missionType == "elite")
            data = location.eliteMission;
        else
            data = location.currentMission;

        CallScaleform("_root.showMission", locationID, data.title, data.description, data.recommendedWeaponID, missionType, data.previewImage);

        if (data.voiceover_intro != null)
        {
            MenuSounds.PlayVoiceover(data.voiceover_intro);
        }
    }

    /// <summary>
    /// Used by OnBecomeVisible after a won mission with outro text; the movie sends
    /// mission_outro_closed when the player closes it, which stops the voiceover.
    /// </summary>
    void SendLocationMissionDataOutro(MissionData missionData)
    {
        string locationID = missionData.location_id;
        LocationData location = Config.instance.GetLocationDataForID(locationID);
        
        CallScaleform("_root.showMissionOutro", locationID, missionData.title, missionData.description_outro, "outro", missionData.previewImage);
        if (missionData.voiceover_outro != null)
        {
            MenuSounds.PlayVoiceover(missionData.voiceover_outro);
        }
    }

    /// <summary>
    /// Elite missions are run with the second RunLevel argument true and others with false; the
    /// banner ad is hidden as play starts.
    /// </summary>
    void PlayLocationMission(string locationID, string missionType)
    {
       if (missionType == "elite")
           SessionData.instance.RunLevel(Config.instance.GetLocationDataForID(locationID).eliteMission, true);
       else
           SessionData.instance.RunLevel(Config.instance.GetLocationDataForID(locationID).currentMission, false);

       Debug.Log("Menu. OnDisable");
       GlobalManager.instance.HideAd();
    }

    /// <summary>
    /// Switches straight to the test scene, leaving the menu.
    /// </summary>
    void Debug_Button ()
    {
        Application.LoadLevel("main_test_scene");
    }

    void RunTapjoy ()
    {
        Debug.Log("trying to open Tapjoy interface");
        GlobalManager.instance.OpenTapjoyInterface ();
    }

    void RunPlayhaven()
    {
        Debug.Log("trying to open Playhaven");
        GlobalManager.instance.OpenPlayHavenInterface();
    }

    /// <summary>
    /// This button only opens the exit prompt.
    /// </summary>
    public void OnOpenfeintPressed()
    {
        RunExitPrompt();
    }

    /// <summary>
    /// Counts visits toward a featured ad. Below FeaturedAdsFrequency the counter is incremented
    /// and saved to PlayerPrefs; at or above it, showFeaturedAds runs, and that resets the counter
    /// only if an ad is ready. With a frequency of 25, calls 1 to 25 after a reset raise the
    /// counter to 25, and the 26th call tries the ad.
    /// </summary>
    public void OnBecomeVisible ()
    {
        m_menuVisible = true;
        CallScaleform ("_root.onBecomeVisible", string.Empty);
        if (GlobalManager.instance.FeaturedAdsCounter >= FeaturedAdsFrequency)
        {
            showFeaturedAds();
        }
        else
        {
            GlobalManager.instance.FeaturedAdsCounter++;
            PlayerPrefs.SetInt("FADsF" ,GlobalManager.instance.FeaturedAdsCounter);
            Debug.Log("** GlobalManager.instance.FeaturedAdsCounter = " + GlobalManager.instance.FeaturedAdsCounter);
        }

        Debug.Log("Menu. OnEnable");

        // Priority: the outro of a just-won mission comes first, then a chapter-up, then music,
        // popups and ads. The banner ad and the game-start content request run only when no
        // tutorial mission is pending and no forced-upgrade or game-finished popup was shown.
        if (SessionData.instance.missionData != null && SessionData.instance.isWon &&
            SessionData.instance.missionData.description_outro != string.Empty)
        {
            SendLocationMissionDataOutro(SessionData.instance.missionData);
        }
        else
            if(!CheckForNextChapter())
            {
                MusicController.Instance.enabled = true;

                if (!SaveManager.instance.needToLoadBossTutorialMission &&
                    !SaveManager.instance.needToLoadSecondTutorialMission )
                {
                    if( !CheckForcedUpgradeOrGameFinished() )
                    {
                        GlobalManager.instance.ShowAd();

                        if (GlobalManager.instance.NeedShowPlayHavenOnGameStart)
                        {
                            Debug.Log("PlayHaven.Game Start.");
                            // The flag is cleared before the request starts, so later visits do
                            // not repeat it unless the flag is set again.
                            GlobalManager.instance.NeedShowPlayHavenOnGameStart = false;

                            // The request is sent 0.25 s later by a coroutine rather than in this
                            // call.
                            StartCoroutine(ShowPlayHavenDelayed(0.25f));
                        }
                    }

                }

            }
    }

    IEnumerator ShowPlayHavenDelayed(float time)
    {
        yield return new WaitForSeconds(time);
        GlobalManager.instance.SendPlayHavenContentRequest("game_launch", true);
    }

    /// <summary>
    /// Button 1 leads to OnMessageBoxButtonPressed with "rategame", which grants 5 hard currency
    /// and opens the store listing.
    /// </summary>
    public void RunRatePrompt ()
    {
        RunMessageBox (TextManager.getString ("rateme_caption"), TextManager.getString ("rateme_text_incent"), TextManager.getString ("button_ok"), TextManager.getString ("button_cancel"), true, "rategame");
    }

    /// <summary>
    /// Button 1 leads to OnMessageBoxButtonPressed with "exitprompt", which quits the app.
    /// </summary>
    void RunExitPrompt ()
    {
        RunMessageBox (TextManager.getString ("exitprompt_caption"), TextManager.getString ("exitprompt_text"), TextManager.getString ("button_ok"), TextManager.getString ("button_cancel"), true, "exitprompt");
    }

    //button1_caption, button2_caption - if empty they arent shown
    void RunMessageBox (string caption, string text, string button1_caption, string button2_caption, bool enable_close, string param)
    {
        // The caption is upper-cased, enable_close is passed as the string "true" or "false", and
        // param comes back with the pressed button index in message_box_button_pressed.
        CallScaleform("_global.runMessageBox", caption.ToUpper (), text, button1_caption, button2_caption, enable_close ? "true" : "false", param);
    }

    /// <summary>
    /// param names the box that was answered. "forcedupgrade" reacts to any button, opening the
    /// upgrade URL when one is set and quitting when required. "exitprompt" and "rategame" react
    /// only to button 1. Other params, such as gamefinished or purchase_success, need no action.
    /// </summary>
    void OnMessageBoxButtonPressed (int button, string param)
    {
        if (param == "forcedupgrade")
        {
            if (DLC_ForcedUpgrade.instance.UpgradeURL != null)
            {
                Debug.Log ("url: " + DLC_ForcedUpgrade.instance.UpgradeURL);
                Application.OpenURL (DLC_ForcedUpgrade.instance.UpgradeURL);
            }

            if (DLC_ForcedUpgrade.instance.NeedToQuit)
            {
                Debug.Log ("closing");
                Quit ();
            }
        }

        if (param == "exitprompt" && button == 1)
        {
            Quit();
        }
        if (param == "rategame" && button == 1)
        {
            // The reward is saved at once, before the store listing opens.
            SaveManager.instance.hardCurrency += 5;
            SaveManager.instance.gameRated = true;
            SaveManager.instance.Save();
            StartCoroutine(WaitAndRate());
        }
    }

    /// <summary>
    /// Quits 0.2 s later instead of in the current frame.
    /// </summary>
    IEnumerator WaitAndQuit()
    {
        yield return new WaitForSeconds(0.2f);
        Application.Quit();
    }

    public void Quit()
    {
        StartCoroutine(WaitAndQuit());
    }

    /// <summary>
    /// Opens the store listing after 0.2 s, then after another 0.2 s resends player info so the
    /// movie shows the 5 extra hard currency.
    /// </summary>
    IEnumerator WaitAndRate()
    {
        yield return new WaitForSeconds(0.2f);
        Application.OpenURL("market://details?id=com.example.game");
        yield return new WaitForSeconds(0.2f);
        SendPlayerInfo();
    }

    /// <summary>
    /// Store and bank content requests are made only from chapter 2 onward; any other op value is
    /// only logged.
    /// </summary>
    void OnOpenStore(string op)
    {
        Debug.Log("OnOpenStore " + op);
        if (op == "store" && SaveManager.instance.currentChapter.number > 1)
        {
            GlobalManager.instance.SendPlayHavenContentRequest("store_launch", true);
        }
        if (op == "bank" && SaveManager.instance.currentChapter.number > 1)
        {
            GlobalManager.instance.SendPlayHavenContentRequest("bank_launch", true);
        }
    }


    //item_id, press action name, button mode
    void OnPanelAction(string item_id, string pressAction, string buttonMode)
    {
        Debug.Log("panel action: id=" + item_id + "; pressAction=" + pressAction + "; buttonMode=" + buttonMode);
        // For a known IAP id, a real purchase starts and the waiting overlay is shown; Update
        // watches m_waitingIAPpurchase to close it. An unknown id does nothing.
        if (pressAction == "iap")
        {
            m_buyItem = Config.IAP_List.GetItemByID(item_id);
            if (m_buyItem != null)
            {
                Debug.Log("Item price = " + m_buyItem.price);
                GlobalManager.instance.IAPBuyProduct(m_buyItem.iap_product);
                m_waitingIAPpurchase = true;
                CallScaleform("_global.enableWaiting", "true");
            }
          
        }
        // Each pressAction value is checked on its own, so one call can match at most one of these
        // branches.
        if (pressAction == "tapjoy")
        { 
          RunTapjoy();
        }
        if (pressAction == "playhaven")
        {
            RunPlayhaven();
        }
    }

    /// <summary>
    /// Returns true when a chapter-up was pending and has been run: the chapter advances, the map
    /// is hidden, player info and the store items tied to the new chapter number are resent, and
    /// the chapter screen is shown with the unlocked item. Callers skip music and popups when it
    /// returns true.
    /// </summary>
    bool CheckForNextChapter()
    {
        if (SaveManager.instance.needNextChapter)
        {
            SaveManager.instance.NextChapter();
            EnableMap(false);
            ChapterData newChapter = SaveManager.instance.currentChapter;
            SendPlayerInfo();

            foreach (StoreItem item in Config.store.Items)
            {
                // Only items whose LevelLock equals the new chapter number are resent, so the
                // movie gets their current state.
                if (item.LevelLock == newChapter.number)
                    SetStoreItem(item);
            }

            string item_id;
            StoreItem unlocksItem = newChapter.unlocked_item;
            // With no unlocked item defined, one airstrike_02 is granted at price 0 and named on
            // the chapter screen.
            if (unlocksItem == null)
            {
                item_id = AIRSTRIKE_02_ID;
                BuyEquip(item_id, 1, 0, 0);
            }
            else
                item_id = unlocksItem.ID;

            // From chapter 2 onward, the rate dialog is requested 2 s later.
            if (newChapter.number > 1)
            {
               Debug.Log("Rate the game. Player level = " + newChapter.number);
               StartCoroutine(WaitAndRateApp (2f));
            }

            Debug.Log("running level-up sequence");
            CallScaleform("_root.showNextChapter", item_id);
            
            return true;
        }

        return false;
    }

    /// <summary>
    /// A forced upgrade wins over game finished. Its box has no second button and cannot be closed,
    /// while the game-finished box can. Returns true when either box was shown.
    /// </summary>
    bool CheckForcedUpgradeOrGameFinished()
    {
        if (DLC_ForcedUpgrade.instance != null && DLC_ForcedUpgrade.instance.NeedToShowForcedUpgrade)
        {
            RunMessageBox(TextManager.getString("forcedupgrade_caption"), TextManager.getString("forcedupgrade_text_android"), TextManager.getString("button_ok"), string.Empty, false, "forcedupgrade");
            return true;
        }
        if (SaveManager.instance.isGameFinished)
        {
            Debug.Log("Game Finished! display popup");
            RunMessageBox(TextManager.getString("gamepassed_dialog_caption"), TextManager.getString("gamepassed_dialog_text"), TextManager.getString("button_ok"), string.Empty, true, "gamefinished");
            return true;
        }
        return false;
    }

    /// <summary>
    /// Waits the given time, then asks GlobalManager to show its own rate dialog with the localized
    /// texts.
    /// </summary>
    IEnumerator WaitAndRateApp (float time)
    {
        yield return new WaitForSeconds(time);
        GlobalManager.instance.RateApp(TextManager.getString("rateme_caption"), TextManager.getString("rateme_text"));
    }

    void SendPlayerBackpack()
    {
        // Sends the ids of the first two weapon slots and of the armor, so the backpack must hold
        // at least two weapons.
        CallScaleform("_global.setPlayerBackpack", SaveManager.backpack.weapons[0].ID, 
                                                         SaveManager.backpack.weapons[1].ID,
                                                         SaveManager.backpack.armor.ID);
    }

    void SendPlayerInfo ()
    {
        // The fourth value is always sent as 0.
        CallScaleform ("_global.setPlayerInfo",
                      SaveManager.instance.currentChapter.number,
                      SaveManager.instance.hardCurrency, 
                      SaveManager.instance.softCurrency, 
                      0, 
                      SaveManager.instance.currentChapter.rank, 
                      SaveManager.instance.currentChapter.progress);
    }

    void SendSettings()
    {
        // Each setting is sent as the string "on" or "off", in the order sound, music, gestures.
        CallScaleform("_global.setPlayerSettings", SaveManager.instance.settingsSound ? "on" : "off",
                                                   SaveManager.instance.settingsMusic ? "on" : "off",
                                                   SaveManager.instance.settingsGesturesEnabled ? "on" : "off");
    }

    /// <summary>
    /// Any state other than "on" counts as off, and unknown setting names are ignored. Sound and
    /// music go through AudioManager, while gestures are written straight to SaveManager.
    /// </summary>
    void SwitchSetting(string setting, string state)
    {
        Debug.Log("SwitchSetting " + setting + " " + state);
        if (setting == "sound")
        {   
            AudioManager.Instance.sound = (state == "on");
        }
        if (setting == "music")
        {
            AudioManager.Instance.music = (state == "on");
        }
        if (setting == "controls")
        {
            SaveManager.instance.settingsGesturesEnabled = (state == "on");
        }
    }

    /// <summary>
    /// Sends every store item through SetStoreItem, so items that match no config table are
    /// skipped, and then signals that loading is done.
    /// </summary>
    void SendAllStoreData()
    {
        foreach (StoreItem s_item in Config.store.Items)
        {
            SetStoreItem(s_item);
        }
        CallScaleform("_root.onAllStoreDataLoaded", string.Empty);
    }

    /// <summary>
    /// Reads numbered keys IDS_HELP_1, IDS_HELP_2 and so on, stopping at the first key for which
    /// TextManager returns the key itself. For example, with two help strings, keys 1 and 2 are
    /// sent and key 3 ends the loop. The about texts follow the same pattern after a header.
    /// </summary>
    void SendTexts()
    {
        string text;
        int index = 1;
        while ((text = TextManager.getString("IDS_HELP_" + index)) != ("IDS_HELP_" + index))
        {
            ++index;
            CallScaleform("_global.addText", "IDS_HELP_TEXT", text);
        }

        index = 1;
        // The header string is formatted with the fixed values 1, 0 and 2.
        string about_text = string.Format(TextManager.getString("IDS_ABOUT_HEADER"), 1, 0, 2);
        CallScaleform("_global.addText", "IDS_ABOUT_TEXT", about_text);
        while ((text = TextManager.getString("IDS_ABOUT_" + index)) != ("IDS_ABOUT_" + index))
        {
            ++index;
            CallScaleform("_global.addText", "IDS_ABOUT_TEXT", text);
        }

        StartCoroutine(LoadSecretText());
    }
  
    /// <summary>
    /// Reads build_tag.txt from inside the application archive through a jar: URL with WWW; an
    /// empty result keeps "unknown". The tag is sent under IDS_SECRET together with GlobalManager's
    /// component ids.
    /// </summary>
    IEnumerator LoadSecretText()
    {
        string build_tag = "unknown";
        WWW www = new WWW("jar:file://" + Application.dataPath + "!/assets/build_tag.txt");
        yield return www;  
        string text = www.text;
        if (text.Length > 0)
            build_tag = text;

        CallScaleform("_global.addText", "IDS_SECRET", "Build tag: " + build_tag + "\n" + GlobalManager.instance.GetComponentIDs());
    }

    /// <summary>
    /// Classifies the item by the first config table that holds its id, checked in the order
    /// useable, outfit, weapon, pack, IAP; the match chooses the tab, the count text, the
    /// big-button mode and the filter. Ids found in none of them are not sent. For example, an
    /// outfit the player owns 3 of and is wearing is sent to "equip" with count "3%".
    /// </summary>
    void SetStoreItem(StoreItem s_item)
    {
        if (s_item == null) return;

        string id = s_item.ID;
        UseableItem useable = Config.useable.GetItemByID(id);
        OutfitItem outfit = Config.outfit.GetItemByID(id);
        CfgWeaponItem weapon = Config.weaponsCollection.GetItemByID(id);
        IAPItem iap = Config.IAP_List.GetItemByID(id);
        PackItem pack = Config.ItemPacks.GetItemByID(id);
        InventoryItem inventory_item = SaveManager.backpack.GetItemByID(id);

        string num_items, big_button_mode, tab_name;
        int filter;
        if (useable != null)
        {
            tab_name = "equip";
            num_items = (inventory_item != null ? inventory_item.Quantity : 0).ToString();
            big_button_mode = "buy";
            filter = s_item.FilterNumber;
        }
        else if (outfit != null)
        {
            tab_name = "equip";
            num_items = (inventory_item != null ? inventory_item.Quantity : 0).ToString();
            // A "%" is added to the count for the armor currently worn.
            if (SaveManager.backpack.armor.ID == id)
                num_items += "%";
            big_button_mode = "buy";
            filter = s_item.FilterNumber;
        }
        else if (weapon != null)
        {
            tab_name = "weapons";
            num_items = "0";
            big_button_mode = "buy";
            // Backpack wins over inventory, which wins over "buy".
            if (SaveManager.inventory.GetItemByID(s_item.ID) != null)
                big_button_mode = "inventory";
            if (SaveManager.backpack.GetItemByID(s_item.ID) != null)
                big_button_mode = "backpack";
            filter = s_item.FilterNumber;            
        }
        else if (pack != null)
        {
            tab_name = "packs";
            num_items = "0";
            big_button_mode = "buy_no_img_effect";
            filter = 0;
        }
        else if (iap != null)
        {
            tab_name = "bank";
            num_items = "0";
            big_button_mode = "buy";
            // Bank items get filter 0 when the IAP is available and -1 otherwise.
            filter = Config.IAP_List.IsAvailable(iap.ID) ? 0 : -1;
        }
        else
        {
            return;
        }

        int lv = s_item.LevelLock;
        // The debug flag sends every item with level lock 0.
        if (Main_Test_Script.dbg_unlock_all_weapons) lv = 0;
        // The item's Stats list must hold at least four entries.
        CallScaleform("_global.setStoreItem", tab_name, s_item.ID, s_item.Quantity, s_item.Name, lv, num_items, s_item.Image, s_item.PanelBack, s_item.PanelBadge, s_item.BadgeText,
                                              s_item.StarCount, big_button_mode, s_item.PriceSoft, s_item.PriceHard, s_item.PressAction, filter,
                                              s_item.Stats[0].Name, s_item.Stats[0].Value, s_item.Stats[1].Name, s_item.Stats[1].Value,
                                              s_item.Stats[2].Name, s_item.Stats[2].Value, s_item.Stats[3].Name, s_item.Stats[3].Value);
    }

    /// <summary>
    /// Converts a drag in movie pixels to world units: ratio = screen height / reference height ×
    /// world units per pixel. With a 1536-pixel screen, a 768 reference and 0.01 units per pixel,
    /// the ratio is 0.02, so a 50-pixel drag moves the map 1 unit. dy is negated because the
    /// movie's y axis points down while world y points up.
    /// </summary>
    void ScrollMap(float dx, float dy)
    {
        float ratio = (float)Screen.height / (float)m_PCamera.referenceHeightPx * m_PCamera.worldUnitsPerPixel;
        dx *= ratio;
        dy *= ratio;
        m_mapBackgroundTr.localPosition += new Vector3(dx, -dy, 0);
    }

    /// <summary>
    /// Escape is what Unity reports for the Android back button; it is forwarded to the movie,
    /// which decides what to close.
    /// </summary>
    void UpdateBackKey()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CallScaleform("_global.onDeviceBackButton", string.Empty);
        }
    }

    /// <summary>
    /// Works only when an ad is ready. It resets and saves the visit counter, shows the ad and
    /// clears the ready flag; with the flag cleared, Update starts a new query.
    /// </summary>
    void showFeaturedAds()
    {
        if (GlobalManager.instance.bCanDisplayFeaturedAds)
        {
            GlobalManager.instance.FeaturedAdsCounter = 0;
            PlayerPrefs.SetInt("FADsF", GlobalManager.instance.FeaturedAdsCounter);
            TapjoyInterface.showFeaturedAppFullScreenAd();
            GlobalManager.instance.bCanDisplayFeaturedAds = false;
        }
            
    }

    /// <summary>
    /// Counts the Update frames in which the featured-app query state is true; above 10 it goes
    /// back to 0 and a new query is requested.
    /// </summary>
    int failCount = 0;
    void Update()
    {
        UpdateBackKey();

        // When the fetch ends with success, the bank is sent, followed by any pending item's IAP
        // suggestions. When it ends with an error, a new fetch starts in the same frame, so
        // failures keep retrying until one succeeds.
        if (m_waitingBankItems)
        {
            if (GlobalManager.instance.IAPRequestDataComplete)
            {
                if (GlobalManager.instance.IAPErrorCodeValue == GlobalManager.IAPErrorCode.IAPOperationComplete)
                {
                    m_waitingBankItems = false;
                    SendBankItems();
                    if (m_itemIapsAreRequestedFor != null)
                    {
                        SendIapsForItem(m_itemIapsAreRequestedFor);
                        m_itemIapsAreRequestedFor = null;
                    }
                }
                else
                {
                    GlobalManager.instance.IAPRequestProductData(Config.IAP_List.productIDs);
                    m_waitingBankItems = true;
                }
            }
        }

        // Polled each frame; a non-null id means one finished purchase to reward. The IAP item is
        // matched by product id, not by item id.
        string purchased_product_id = GlobalManager.instance.IAPRetrievePurchasedProduct();
        if (purchased_product_id != null)
        {
            IAPItem purchased_item = Config.IAP_List.Items.Find(item => item.iap_product == purchased_product_id);
                    
            Debug.Log("applying reward for purchase " + purchased_product_id);
            Debug.Log("*** purchased_item.reward.hard = " + purchased_item.reward.hard);
            Debug.Log("*** purchased_item.reward.soft = " + purchased_item.reward.soft);
            SaveManager.instance.ApplyReward(purchased_item.reward);
            SendPlayerInfo();

            string message = TextManager.getString("purchase_success_text");
            // The message names hard currency when the reward has any and soft currency otherwise;
            // for a hard reward of 50, "50" and the hard-currency name are appended to the success
            // text.
            if (purchased_item.reward.hard > 0)
            {
                message += purchased_item.reward.hard;
                message += " " + TextManager.getString("hc_name_gc");
            }
            else
            {
                message += purchased_item.reward.soft;
                message += " " + TextManager.getString("sc_name");
            }            
            RunMessageBox(TextManager.getString("purchase_success_caption"), message, TextManager.getString("button_ok"), string.Empty, true, "purchase_success");

            // The analytics value is the hard reward when it is positive and the soft reward
            // otherwise, and the price is rounded to an int.
            int val = (purchased_item.reward.hard > 0) ? purchased_item.reward.hard : purchased_item.reward.soft;
            CFlurry.LogCustomEvent("FC_IAP_PURCHASED", purchased_product_id, val, Mathf.RoundToInt(purchased_item.price));
            Debug.Log("Purchased price (float) = " + purchased_item.price + "  int = " + Mathf.RoundToInt(purchased_item.price));
        }

        // busy waiting for transaction
        if (m_waitingIAPpurchase)
        {
            /// IAPBuyProductComplete == false ... purchase in progress
            /// IAPBuyProductComplete == true ... purchase completed ( but can be wrong!: (IAPErrorCodeValue == GlobalManager.IAPErrorCode.IAPOperationComplete)
            if (GlobalManager.instance.IAPBuyProductComplete || !NativeUtils.IsNetworkAvailable())
            {
                // The wait ends on completion or on lost network; a non-success code or a missing
                // network then shows the failure box.
                m_waitingIAPpurchase = false;
                CallScaleform("_global.enableWaiting", "false");

                if (GlobalManager.instance.IAPErrorCodeValue != GlobalManager.IAPErrorCode.IAPOperationComplete || !NativeUtils.IsNetworkAvailable())
                {
                    RunMessageBox(TextManager.getString("purchase_fail_caption"), TextManager.getString("purchase_fail_text"), TextManager.getString("button_ok"), string.Empty, true, "purchase_fail");

                    if (m_buyItem != null)
                    {
                        // buyType 1 marks a hard-currency reward and 0 a soft one; a non-zero soft
                        // reward wins when both are set.
                        int buyType = 1;
                        int val = m_buyItem.reward.hard;

                        if (m_buyItem.reward.soft != 0)
                        {
                            buyType = 0;
                            val = m_buyItem.reward.soft;
                        }
                        if (GlobalManager.instance.IAPErrorCodeValue == GlobalManager.IAPErrorCode.IAPBuyProductCancel)
                            CFlurry.LogCustomEvent("FC_IAP_PURCHASE_CANCELLED", m_buyItem.iap_product, val, buyType);
                        else if (GlobalManager.instance.IAPErrorCodeValue == GlobalManager.IAPErrorCode.IAPOperationFailed)
                          CFlurry.LogCustomEvent("FC_IAP_PURCHASE_FAILED", m_buyItem.iap_product, val, buyType);
                    }
                }
            }
        }

        // Featured-app readiness loop: one query is sent, then every frame checks its state until
        // an ad can be shown.
        if (!GlobalManager.instance.bCanDisplayFeaturedAds)
        {
            if (requestFeaturedApp == true)
            { // single query
                TapjoyInterface.queryFeaturedApp();
                requestFeaturedApp = false;
            }

            if (requestFeaturedApp == false)
            {
                if (TapjoyInterface.getFeaturedAppQueryState() == true)
                { // error encountered
                    failCount++;
                    if (failCount > 10)
                    { // give up
                        failCount = 0;
                        requestFeaturedApp = true;
                    }
                }
                else
                { // empty for connection error; ad retrieved if already cached
                    // set flag letting us know we can display ad
                    GlobalManager.instance.bCanDisplayFeaturedAds = true;
                }
            }
        }
    }

    /// <summary>
    /// Polls the server point balance every physics step. A positive balance is added to hard
    /// currency, then consumed by the same amount, and player info is resent.
    /// </summary>
    void FixedUpdate()
    {
        int points = (int)GlobalManager.instance.GetServerTapjoyPoints();

        if (points > 0)
        {
            Debug.Log("applying reward for tapjoy");
            Debug.Log("Server tapjoy points = " + points);
            SaveManager.instance.hardCurrency += points;
            GlobalManager.instance.ConsumeServerTapjoyPoints((uint)points);
            SendPlayerInfo();
        }
    }

    /// <summary>
    /// Starts a product-data fetch only when data is missing or the last fetch failed, then sends
    /// the bank at once with whatever data is there; the bank's waiting indicator shows
    /// m_waitingBankItems.
    /// </summary>
    void RequestBankItems()
    {
        m_waitingBankItems = false;

        if (GlobalManager.instance != null)
        {
            if (!GlobalManager.instance.IAPRequestDataComplete || (GlobalManager.instance.IAPErrorCodeValue != GlobalManager.IAPErrorCode.IAPOperationComplete))
            {       
                GlobalManager.instance.IAPRequestProductData(Config.IAP_List.productIDs);
                m_waitingBankItems = true;
            }
        }
        SendBankItems();
    }

    /// <summary>
    /// When IAP is unavailable, only the error is shown. When data is not ready, a fetch starts and
    /// the item is stored for Update to answer later; otherwise suggestions are sent at once. Both
    /// paths use the store entry whose id and quantity match.
    /// </summary>
    void RequestIapsForItem(string item_id, int quantity)
    {
        if (GlobalManager.instance != null)
        {
            if (!GlobalManager.instance.IAPIsAvailable)
            {
                CallScaleform("_root.enableErrorMessage", TextManager.getString("iap_disabled_text"));
                return;
            }
            if (!GlobalManager.instance.IAPRequestDataComplete || (GlobalManager.instance.IAPErrorCodeValue != GlobalManager.IAPErrorCode.IAPOperationComplete))
            {
                GlobalManager.instance.IAPRequestProductData(Config.IAP_List.productIDs);
                m_waitingBankItems = true;
                m_itemIapsAreRequestedFor = Config.store.Items.Find(item => item.ID == item_id && item.Quantity == quantity);
            }
            else
            {
                SendIapsForItem(Config.store.Items.Find(item => item.ID == item_id && item.Quantity == quantity));
            }
        }
    }

    /// <summary>
    /// Picks up to two IAPs to cover the item's price in its own currency: hard when the hard price
    /// is positive, soft otherwise. The first is the first available IAP whose reward covers the
    /// shortfall, and the second is the first with a strictly larger reward than that. Example:
    /// price 100 hard, 30 held, rewards in list order 50, 80, 200: the shortfall is 70, giving 80
    /// and then 200. Empty ids are sent when nothing matches or the item is null.
    /// </summary>
    void SendIapsForItem(StoreItem s_item)
    {
        string iap1_id = string.Empty, iap2_id = string.Empty;
        if (s_item != null)
        {
            List<IAPItem> iap_items = Config.IAP_List.availableItems;
            int currency_sc = SaveManager.instance.softCurrency;
            int currency_hc = SaveManager.instance.hardCurrency;
            IAPItem referenceItem = null;
            foreach (IAPItem iap_item in iap_items)
            {
                StoreItem storeItem = Config.store.GetItemByID(iap_item.ID);
                if (storeItem == null)
                    continue;
                // IAPs whose store entry has an in-game price are skipped in both passes.
                if (storeItem.PriceHard > 0 || storeItem.PriceSoft > 0)
                    continue;
               

                if (s_item.PriceHard > 0)
                {
                    if (iap_item.reward.hard >= s_item.PriceHard - currency_hc)
                    {
                        iap1_id = iap_item.ID;
                        referenceItem = iap_item;
                        break;
                    }
                }
                else // soft
                {
                    if (iap_item.reward.soft >= s_item.PriceSoft - currency_sc)
                    {
                        iap1_id = iap_item.ID;
                        referenceItem = iap_item;
                        break;
                    }
                }
            }

            if (referenceItem != null)
                foreach (IAPItem iap_item in iap_items)
                {
                    StoreItem storeItem = Config.store.GetItemByID(iap_item.ID);
                    if (storeItem == null)
                        continue;
                    if (storeItem.PriceHard > 0 || storeItem.PriceSoft > 0)
                        continue;
                    
                    if (s_item.PriceHard > 0)
                    {
                        if (iap_item.reward.hard > referenceItem.reward.hard)
                        {
                            iap2_id = iap_item.ID;
                            break;
                        }
                    }
                    else // soft
                    {
                        if (iap_item.reward.soft > referenceItem.reward.soft)
                        {
                            iap2_id = iap_item.ID;
                            break;
                        }
                    }
                }
        }
        CallScaleform("_root.setIapsForItem", iap1_id, iap2_id);
    }

    /// <summary>
    /// Sends every store item that is also an IAP. When IAP is unavailable it first clears the wait
    /// flag and shows the error, but still sends the items.
    /// </summary>
    void SendBankItems()
    {
        if (!GlobalManager.instance.IAPIsAvailable)
        {
            m_waitingBankItems = false;
            CallScaleform("_root.enableErrorMessage", TextManager.getString("iap_disabled_text"));
        }

        foreach (StoreItem s_item in Config.store.Items)
        {
            if (Config.IAP_List.GetItemByID(s_item.ID) == null)
                continue;

            SetStoreItem(s_item);
        }

        CallScaleform("_root.enableWaitingNonblocking", m_waitingBankItems ? "true":"false");
        CallScaleform("_root.reloadBankContainer", string.Empty);
    }

    /// <summary>
    /// The tab is "backpack" over "inventory" over "store", and the price is the hard price when
    /// positive, otherwise the soft one. Each part of the weapon is then sent as owned or in store;
    /// a part with no store entry is sent as "unknown" with a soft price of 1.
    /// </summary>
    void SendWeaponData(string weaponID)
    {
        Debug.Log ("SendWeaponData, weaponID = " + weaponID);
        StoreItem si = Config.store.GetItemByID(weaponID);
        string currency_type = si.PriceHard > 0 ? "hc" : "sc";
        int currency = si.PriceHard > 0 ? si.PriceHard : si.PriceSoft;
        string tabID = "store";
        if (SaveManager.inventory.GetItemByID(weaponID) != null) tabID = "inventory";
        if (SaveManager.backpack.GetItemByID(weaponID) != null) tabID = "backpack";
        CfgWeaponItem w_base_item = Config.weaponsCollection.GetItemByID(weaponID);
        CallScaleform("_root.setWeaponProperties", tabID, si.Name, currency_type, currency);

        WeaponInstanceItem w_inv_item = SaveManager.weaponInstances.GetItemByID(weaponID);

        if (w_base_item != null)
        {
            List<WeaponPartItem> weapon_parts = Config.weaponsPartsCollection.Items.FindAll(item => w_base_item.hasPart(item.ID));
            List<WeaponPartItem> parts_inventory = null;
            if (w_inv_item != null)
            {
                parts_inventory = Config.weaponsPartsCollection.Items.FindAll(item => w_inv_item.hasPart(item.ID));
            }

            foreach (WeaponPartItem part in weapon_parts)
            {
                StoreItem store_part = Config.store.GetItemByID(part.ID);
                string upgrade_id = part.ID;
                string upgrade_tabInvStore = (parts_inventory != null && parts_inventory.Find(item => item.ID == part.ID) != null) ? "inventory" : "store";
                string upgrade_name = store_part != null ? store_part.Name : "unknown";

                string upgrade_currency = (store_part != null && store_part.PriceHard > 0) ? "hc" : "sc";
                int upgrade_price = 1;
                if (store_part != null)
                {
                    if (store_part.PriceHard > 0)
                        upgrade_price = store_part.PriceHard;
                    else
                        upgrade_price = store_part.PriceSoft;
                }

                CallScaleform("_root.setUpgradeProperties", upgrade_id, upgrade_tabInvStore, upgrade_name, upgrade_currency, upgrade_price);
            }

            CallScaleform("_root.updateWeaponPageContents");
        }
    }

    /// <summary>
    /// Ids that are not weapons are ignored. Both the weapon that was in the slot and the new one
    /// are resent, since their button modes change.
    /// </summary>
    void EquipWeapon(string id, int slot)
    {
        if (Config.weaponsCollection.GetItemByID(id) != null)
        {
            string prev_weapon = SaveManager.backpack.weapons[slot].ID;
            SaveManager.backpack.EquipWeapon(id, slot);
            SendPlayerBackpack();
            SetStoreItem(Config.store.GetItemByID(prev_weapon));
            SetStoreItem(Config.store.GetItemByID(id));
            MenuSounds.Play("Sound.EquipWeapon");
        }
    }

    /// <summary>
    /// The worn armor id is read before buying, so that when a different outfit is bought, the old
    /// armor's entry is resent. Every store entry with this id, such as entries of different
    /// quantities, is resent afterward.
    /// </summary>
    void BuyEquip(string id, int quantity, int price_sc, int price_hc)
    {
        string armor = SaveManager.backpack.armor.ID;
        SaveManager.inventory.BuyItemWithPrice(id, quantity, price_sc, price_hc);
        SendPlayerInfo();

        if (Config.outfit.GetItemByID(id) != null)
        {
            // outfit was buyed
            if (armor != id)
                SetStoreItem(Config.store.GetItemByID(armor));

            MenuSounds.Play("Sound.ArmorBuy");
        }
        else //item
        {
            MenuSounds.Play("Sound.PurchaseComplete");
        }


        List<StoreItem> store_items = Config.store.Items.FindAll(item => item.ID == id);
        foreach (StoreItem s_item in store_items)
        {
            SetStoreItem(s_item);
        }

        SendPlayerBackpack();

        // The logged value is the sum of the soft and hard prices passed in.
        CFlurry.LogCustomEvent("FC_ITEM_PURCHASED", id, SaveManager.instance.currentChapter.number, (price_sc + price_hc));
    }

    /// <summary>
    /// Buys one copy at the prices given by the movie, counts it for statistics and resends its
    /// store entry.
    /// </summary>
    void BuyWeapon(string weaponID, int price_sc, int price_hc)
    {
        SaveManager.inventory.BuyItemWithPrice(weaponID, 1, price_sc, price_hc);
        GameStatistics.addValue("weapons_collected");
        SetStoreItem(Config.store.GetItemByID(weaponID));
        SendPlayerInfo();
        MenuSounds.Play("Sound.WeaponBuy");
    }

    /// <summary>
    /// The first token is the weapon id, and any later token equal to it is skipped. Each other
    /// part is added to the weapon instance, counted, and its store prices in both currencies are
    /// taken from the player.
    /// </summary>
    void BuyUpgrades(string[] part_ids)
    {
       Assert.Test (part_ids.Length >= 1, "BuyUpgrades - invalid input");

       string weaponID = part_ids[0];
       WeaponInstanceItem w_inv_item = SaveManager.weaponInstances.GetItemByID(weaponID);
       Assert.Test (w_inv_item != null, "BuyUpgrades - weapon instance not found:"+weaponID);

       foreach (string id in part_ids)
       {
            if (id == weaponID) continue;
            GameStatistics.addValue("weapons_upgraded");
            Debug.Log("Buying: " + id + " upgrade  for weapon "+weaponID);
            w_inv_item.addPart(id);

            StoreItem si = Config.store.GetItemByID(id);
            SaveManager.instance.hardCurrency -= si.PriceHard;
            SaveManager.instance.softCurrency -= si.PriceSoft;
        }
        SendPlayerInfo();
    }

    /// <summary>
    /// Adds each item of the pack to the inventory and resends all outfit and useable entries,
    /// since their counts may change. It then deducts the prices passed by the movie, not the store
    /// prices.
    /// </summary>
    void BuyPack(string id, int price_sc, int price_hc)
    {
        StoreItem s_item = Config.store.GetItemByID(id);
        PackItem p_item = Config.ItemPacks.GetItemByID(id);
        foreach(CountableItem item in p_item.Items)
        {
            SaveManager.inventory.AddItem(item.ID, item.Quantity);
        }
        foreach (StoreItem store_item in Config.store.Items)
        {
            if (Config.outfit.GetItemByID(store_item.ID) != null || Config.useable.GetItemByID(store_item.ID) != null)
            {
                SetStoreItem(store_item);
            }
        }
        SaveManager.instance.softCurrency -= price_sc;
        SaveManager.instance.hardCurrency -= price_hc;
        MenuSounds.Play("Sound.PurchaseComplete");
        SendPlayerInfo();
        CFlurry.LogCustomEvent("FC_ITEM_PURCHASED", id, SaveManager.instance.currentChapter.number, (price_sc + price_hc));
    }

    /// <summary>
    /// Pays for a bank item with in-game currency at its store prices, then applies the IAP item's
    /// reward.
    /// </summary>
    void BuyBankItem(string id)
    {
        Debug.Log("BuyBankItem, id = " + id);
        StoreItem s_item = Config.store.GetItemByID(id);
        IAPItem iap_item = Config.IAP_List.GetItemByID(id);
        SaveManager.instance.softCurrency -= s_item.PriceSoft;
        SaveManager.instance.hardCurrency -= s_item.PriceHard;
        SaveManager.instance.ApplyReward(iap_item.reward);
        MenuSounds.Play("Sound.PurchaseComplete");
        SendPlayerInfo();


    }

    /// <summary>
    /// The value is the soft reward when non-zero and the hard reward otherwise; a non-numeric
    /// reference is logged as 0.
    /// </summary>
    void LogAnalyticsBuyIAP(string item_id, string reference_str)
    {
        IAPItem iap_item = Config.IAP_List.GetItemByID(item_id);
        if (iap_item == null)
            return;

        int val = iap_item.reward.hard;
        if (iap_item.reward.soft != 0)
            val = iap_item.reward.soft;

        int reference;
        int.TryParse(reference_str, out reference);
        CFlurry.LogCustomEvent("FC_IAP_CLICKED", iap_item.iap_product, val, reference);
    }

    /// <summary>
    /// Logs the event with its info string and the current chapter number.
    /// </summary>
    void LogAnalytics(string eventID, string info)
    {
        CFlurry.LogCustomEvent(eventID, info, SaveManager.instance.currentChapter.number);
    }

    /// <summary>
    /// Only "shop" and "recommended" are logged, each with the chapter number and the summed
    /// prices; unknown ids and other sources are ignored.
    /// </summary>
    void LogAnalyticsBuyWeapon(string item_id, string from_where)
    {
        StoreItem s_item = Config.store.GetItemByID(item_id);

        if (s_item == null)
            return;

        if (from_where == "shop")
        {
            CFlurry.LogCustomEvent("FC_WEAPON_PURCHASED", s_item.ID, SaveManager.instance.currentChapter.number, (s_item.PriceHard + s_item.PriceSoft));
        }
        else
            if (from_where == "recommended")
            {
                CFlurry.LogCustomEvent("FC_RECOMMENDED_PURCHASE", s_item.ID, SaveManager.instance.currentChapter.number, (s_item.PriceHard + s_item.PriceSoft));
            }
    }


}
