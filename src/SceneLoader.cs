/*
 * Drives the persistent loading screen. It sizes a random background to the nearest supported
 * aspect ratio and shows a hint or mission recap. It then waits for any server config update and
 * loads SessionData's target scene asynchronously. It finishes once the load is done and
 * CloseLoadingScreen has been called. Then it either destroys itself, or it freezes gameplay,
 * waits for a tap, resumes and destroys itself.
 */
using System;
using UnityEngine;

public class SceneLoader : MonoBehaviour
{
    private const float BLINK_INTERVAL_SEC = 0.8f;

    // async scene data
    private AsyncOperation m_operation;

    // loading progress text
    private SpriteText m_percentText;
    private SpriteText m_percentShadowText;

    // hint
    private SpriteText m_hintText;
    private SpriteText m_hintShadowText;

    // timers
    private float m_loadingTimer;
    private float m_blinkTimer;

    // state
    private bool m_isDone;

    
    /// <summary>
    /// Only one loader may exist: Awake asserts this, and OnDestroy clears it for the next load.
    /// </summary>
    private static SceneLoader m_instance;
    /// <summary>
    /// Static, so the loaded scene can signal the loader without a reference. Awake resets it so
    /// that a signal left from an earlier load cannot finish this screen early.
    /// </summary>
    private static bool m_needToClose = false;

    public static void CloseLoadingScreen()
    {
        m_needToClose = true;
    }

    // assets
    public string[] loading_screens;
    public string[] win_loading_screens;
    public string[] lose_loading_screens;
    public string[] tutorial_loading_screens;
    public string[] logo_loading_screens;

    // Aspect ratio of textures always 4x3
    private string m_suffix;
    /// <summary>
    /// Index-matched with the suffixes below. The closest ratio picks both the background size and
    /// the texture variant.
    /// </summary>
    private float[] supportedAspectRatio = new []
    {
        4.0f/3, 5.0f/3 // 4:3; 5:3
    };

    private string[] loadingScreenSuffixForAspectRatio = new[]
    {
        string.Empty, "_5x3"
    };

    /// <summary>
    /// Frame counter that cycles the dot animation on the progress text.
    /// </summary>
    private int m_step;
    /// <summary>
    /// Set by GetLoadingScreen during InitLoadingBackground, which is why Start calls that before
    /// reading this flag.
    /// </summary>
    private bool m_hintVisible;

    private string m_loadingProgressText;
    private Texture2D m_currentTexture;
    private ManualAnimation animFlashingText;

    private void Awake()
    {
        System.GC.Collect();

        Assert.Test(m_instance == null);
        m_instance = this;

        // reset timers
        m_loadingTimer = 0;
        m_blinkTimer = 0;

        m_percentText = transform.FindChild("loading_value").GetComponentInChildren<SpriteText>();
        m_percentShadowText = transform.FindChild("loading_value/shadow").GetComponentInChildren<SpriteText>();
        m_loadingProgressText = TextManager.getString("loading_progress");
        animFlashingText = new ManualAnimation(m_percentText, "animBlinkingText");
        m_needToClose = false;

		m_operation = null;
    }

    
    private void Start()
    {
        m_isDone = false;

        InitLoadingBackground();

        // Kept alive across the level load so that it covers the new scene until that scene
        // signals it is ready.
        DontDestroyOnLoad(gameObject);

        // mission recap
        bool showMissionRecap = (SessionData.instance.SceneToLoad == "menu") && (SessionData.instance.PauseAfterLoadingDone);
        // The recap script and its renderers are toggled together, so the recap is neither built
        // nor drawn unless returning to the menu with a pause requested.
        var recapObject = transform.FindChild("loadingMissionRecap").gameObject;
        recapObject.GetComponent<LoadingMissionRecap>().enabled = showMissionRecap;
        var recapRenderers = recapObject.GetComponentsInChildren<Renderer>();
        foreach(var renderer in recapRenderers)
        {
            renderer.enabled = showMissionRecap;
        }

        // hints
        m_hintText = transform.FindChild("hint").GetComponentInChildren<SpriteText>();
        m_hintShadowText = transform.FindChild("hint/shadow").GetComponentInChildren<SpriteText>();
        m_hintText.renderer.enabled = m_hintVisible;
        m_hintShadowText.renderer.enabled = m_hintVisible;
        if (m_hintVisible)
        {
            string hint = null;
            string hintId = SessionData.instance.missionData.hint_id;
            // Without a mission-specific hint, a random one is taken. Integer Random.Range
            // excludes its upper bound, so the index runs from 0 to count minus one.
            if (hintId == null)
            {
                int numOfHints = Config.hintsCollection.Items.Count;
                int index = UnityEngine.Random.Range(0, numOfHints);
                hint = TextManager.getString(Config.hintsCollection.Items[index].ID);
            }
            else
            {
                hint = TextManager.getString(hintId);
            }

            m_hintText.Text = hint;
            m_hintShadowText.Text = hint;
        }
        
        
        // GameplayManager sets this before returning to the menu. The level load in Update waits
        // until the refresh ends.
        if (SessionData.instance.NeedServerConfigUpdate)
        {
            Const.InitDlcIfNeeded();

            DLC_Manager.instance.StartUpdatingFromServerAll();
        }

        m_step = 0;

    }

    private void OnDestroy()
    {
        if (Menu.Instance != null)
        {
            Menu.Instance.OnBecomeVisible();
        }
        m_instance = null;
    }

    private void SetProgressText(string text)
    {
        m_percentText.Text = text;
        m_percentShadowText.Text = text;
    }


    // update
    private void Update()
    {
        if (!m_isDone)
        {
            // update animation
            m_blinkTimer += Realtime.deltaTime;
            m_loadingTimer += Realtime.deltaTime;
            if (m_blinkTimer > BLINK_INTERVAL_SEC)
            {
                m_blinkTimer = 0;
            }

            // update progress text
            ++m_step;
            // Each variant is padded to three characters: step 1 shows two dots, step 2 three and
            // step 3 one.
            switch (m_step % 3)
            {
                case 0:
                    SetProgressText(m_loadingProgressText + ".  ");
                    break;
                case 1:
                    SetProgressText(m_loadingProgressText + ".. ");
                    break;
                case 2:
                    SetProgressText(m_loadingProgressText + "...");
                    break;
            }

            // fail safe for config update
            if (SessionData.instance.NeedServerConfigUpdate)
            {
                // The wait ends when the DLC manager stops updating or after 20 seconds of
                // loading, so a stalled update cannot block the load.
                if (!DLC_Manager.instance.isUpdating || m_loadingTimer > 20)
                {
                    SessionData.instance.NeedServerConfigUpdate = false;
                }
            }

            // load level
            if (m_operation == null && !SessionData.instance.NeedServerConfigUpdate)
            {
                // Reached once the config wait is over and no load has started. Server changes are
                // applied first so that the new scene sees them.
                Config.instance.ApplyServerChangesIfAny();
                m_operation = Application.LoadLevelAsync(SessionData.instance.SceneToLoad);
            }

            if (m_operation != null && m_operation.isDone && m_needToClose)
            {
                if (SessionData.instance.PauseAfterLoadingDone)
                {
                    SetProgressText(TextManager.getString("loading_done"));

                    animFlashingText.Play();

                    if (GameplayManager.m_Instance != null)
                    {
                        GameplayManager.m_Instance.PauseGameplay();
                    }

                }
                else
                {
                    Destroy(gameObject);
                }

                // PauseGameplay, called just above, disables every enabled MonoBehaviour it finds,
                // which can include this loader. Re-enabling it keeps Update running to wait for
                // the tap.
                enabled = true;
                m_isDone = true;
            }

            if (GlobalManager.instance != null)
            {
                GlobalManager.instance.CheckIAPRetrievePurchasedProduct();
            }
        }
        else
        {
            // Only reached in pause mode, because the other path destroyed the object.
            animFlashingText.Update(Realtime.deltaTime);

            // if done
            if (HUD_ControlsEventsHandling.Instance)
            {
                // Touch controls are disabled again on every frame until the tap, then re-enabled
                // along with gameplay.
                HUD_ControlsEventsHandling.Instance.SetEnabled(false);
            }

            if (Input.GetMouseButtonUp(0))
            {
                if (GameplayManager.m_Instance != null)
                {
                    GameplayManager.m_Instance.ResumeGameplay();
                }

                if (HUD_ControlsEventsHandling.Instance)
                {
                    HUD_ControlsEventsHandling.Instance.SetEnabled(true);
                }

                Destroy(gameObject);
            }
        }
    }


    /// <summary>
    /// Picks the supported ratio nearest the camera's; on a tie the strict comparison keeps the
    /// earlier entry. Example: a ratio of 1.6 is 0.27 from 4:3 and 0.07 from 5:3, so the _5x3
    /// suffix is chosen.
    /// </summary>
    private float FindAppropriateAspectRatio(out string suffix)
    {
        float myAspectRatio = Camera.main.pixelWidth/Camera.main.pixelHeight;
        float minDiff = 100;
        int minIndex = 0;

        for (int i = 0; i < supportedAspectRatio.Length; i++)
        {
            float diff = Mathf.Abs(myAspectRatio - supportedAspectRatio[i]);
            if (diff < minDiff)
            {
                minDiff = diff;
                minIndex = i;
            }
        }

        suffix = loadingScreenSuffixForAspectRatio[minIndex];
        return supportedAspectRatio[minIndex];
    }
    
    // initialization
    private void InitLoadingBackground()
    {
        var sprite = transform.FindChild("background").GetComponentInChildren<SimpleSprite>();

        float aspectRatio = FindAppropriateAspectRatio(out m_suffix);
        Debug.Log("FindAppropriateAspectRatio: " + aspectRatio);

        float screenWidth = Camera.main.pixelWidth;
        float screenHeight = Camera.main.pixelHeight;
        // Enlarges one side so the background covers the screen at the chosen ratio. Example:
        // 1280x720 picks 5:3, and since 1.78 is greater than 1.67, the height becomes 1280 / 1.667
        // = 768, overflowing vertically.
        if (screenWidth / screenHeight > aspectRatio)
        {
            screenHeight = screenWidth / aspectRatio;
        }
        else if (screenWidth / screenHeight < aspectRatio)
        {
            screenWidth = screenHeight * aspectRatio;
        }

        PixelPerfectCamera ppcam = GetComponent<Camera>().GetComponent<PixelPerfectCamera>();
        // Converts the pixel size to world units for the sprite.
        screenHeight *= ppcam.worldUnitsPerPixel;
        screenWidth *= ppcam.worldUnitsPerPixel;

        sprite.width  = screenWidth;
        sprite.height = screenHeight;
        sprite.SetPixelDimensions((int)screenWidth, (int)screenHeight);

        m_currentTexture = GetLoadingScreen();
        sprite.GetComponent<Renderer>().material.mainTexture = m_currentTexture;
    }


    /// <summary>
    /// Menu loads use win or lose screens after a mission when a pause is requested, and logo
    /// screens otherwise. The first tutorial mission uses logo screens and the second uses tutorial
    /// screens. Every other load uses the default set and shows a hint.
    /// </summary>
    private Texture2D GetLoadingScreen()
    {
        m_hintVisible = true;

        string[] images = loading_screens;
        if (SessionData.instance.SceneToLoad == "menu")
        {
            m_hintVisible = false;

            if (SessionData.instance.PauseAfterLoadingDone)
            {
                if (SessionData.instance.isWon)
                {
                    images = win_loading_screens;
                }
                else
                {
                    images = lose_loading_screens;
                }
            }
            else
            {
                images = logo_loading_screens;
            }
        }
        else if (SaveManager.instance.needToLoadFirstTutorialMission)
        {
            images = logo_loading_screens;
            m_hintVisible = false;

        }
        else if (SaveManager.instance.needToLoadSecondTutorialMission)
        {
            images = tutorial_loading_screens;
            m_hintVisible = false;
        }

        // The name is a random entry plus the aspect suffix, loaded from Resources. The as cast
        // yields null if the asset is not a Texture2D.
        return Resources.Load("LoadingScreens/" + images[UnityEngine.Random.Range(0, images.Length)] + m_suffix) as Texture2D;
    }

}
