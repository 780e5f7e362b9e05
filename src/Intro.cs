/*
 * Decides at startup whether the scene bundle, the flash data file and the intro video must be
 * fetched, downloads what is missing, then plays the intro movie and hands over to the loading
 * scene. A coroutine started from Start does the checking and downloading and moves the shared
 * state field through its values. OnGUI draws a screen for the current state, and its buttons
 * restart the coroutine, quit, or release the wait for WiFi. Update meanwhile computes progress,
 * raises a network error on lost reachability or stalled progress, frees requests after errors,
 * and finally starts managers, movie and game.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;

using System.Collections.Generic;

// This script checks if all files needed to start the game are available.
// If not it triggers downloading-progress menu and loads
// game files when finished.
// MUST BE the first scene of the application.
// NO _GLOBALMANAGER_, NO SESSION DATA!

public class Intro : MonoBehaviour {
    /// <summary>
    /// States of the startup download. The coroutine, Update and the GUI buttons all write this
    /// value, and OnGUI picks its screen from it; NO_WIFI waits for the player's consent, and the
    /// two error states offer retry and exit.
    /// </summary>
    private enum DL_STATE {
        CHECKING,
        NO_NETWORK,
        NO_WIFI,
        DOWNLOADING,
        NETWORK_ERROR,
        SPACE_ERROR,
        FINISHED
    };

    /// <summary>
    /// Seconds that progress may stay unchanged while downloading before it is treated as a network
    /// error; held in milliseconds in localTimeout.
    /// </summary>
    const int TIMEOUT = 60; // seconds

    private bool m_moviePlayed = false;
    private bool m_gameStarted = false;
    /// <summary>
    /// Frames since Start; static, but Start resets it, so it counts from this scene's first frame.
    /// </summary>
    private static int m_tickCount = 0;
    /// <summary>
    /// Set by the coroutine only after the needed files are in place; Update consumes it once to
    /// create managers and start the movie.
    /// </summary>
    private bool m_initFinished = false;
    string baseURL;
    /// <summary>
    /// Resolution captured in Start; its width picks which intro video variant is fetched.
    /// </summary>
    public static Resolution defaultRes;

    /// <summary>
    /// Requests in flight. Update reads their progress and, after an error, disposes them and sets
    /// them to null while the coroutine may still be waiting on them, which is why the coroutine
    /// null-checks them after each yield.
    /// </summary>
    private WWW download_hash;
    private WWW download_scenes;
    private WWW download_flash;
    private WWW download_video;

    private AssetBundle bundle;

    private DL_STATE state;

    /// <summary>
    /// Sum of the listed sizes of the files to fetch, the denominator of the percentage shown while
    /// downloading; stays 0 when there is no size list.
    /// </summary>
    private long bytesRequired;
    private long bytesReceived;

    /// <summary>
    /// bytesReceived from the previous frame; an equal new value means no progress this frame.
    /// </summary>
    private long oldBytesReceived;

    /// <summary>
    /// Milliseconds of stalled progress still allowed; refilled to the full timeout whenever
    /// progress moves.
    /// </summary>
    private long localTimeout = TIMEOUT * 1000;
    /// <summary>
    /// DateTime ticks of the last progress check, used to measure the time between frames.
    /// </summary>
    private long prevTick;

    private bool scenesRequired;
    private bool flashRequired;
    private bool videoRequired;

    /// <summary>
    /// File name to value pairs read from the size list; null when no list exists or it was
    /// rejected.
    /// </summary>
    private Hashtable file_sizes;

    /// <summary>
    /// Frames to wait after Start before the managers and intro movie may be started.
    /// </summary>
    static int TICK_DELAY = 12;

    private string SCENE_NAME;
    private string FLASH_NAME;
    private string VIDEO_NAME;

    private void Start() {
        m_moviePlayed = false;
        m_gameStarted = false;
        m_tickCount = 0;
        // Development builds fetch from a separate base URL; every file name is appended to it.
        baseURL = Configuration.Instance.IS_DEVELOPMENT_BUILD ? Const.RESDL_URL_DEVELOPMENT : Const.RESDL_URL_PRODUCTION;
        m_initFinished = false;

        defaultRes = Screen.currentResolution;

        Application.backgroundLoadingPriority = ThreadPriority.High;
        // Never let iOS turn the screen off
        Screen.sleepTimeout = 0;

        Debug.Log("GRAPHICS NAME: " + SystemInfo.graphicsDeviceName);
        StartCoroutine(LoadOrDownloadScenes());
    }

    private IEnumerator LoadOrDownloadScenes() {
        Debug.Log("[DLC] START");
        state = DL_STATE.CHECKING;

        // Each run recomputes the flags and byte total from scratch, since the retry buttons start
        // this coroutine again on the same object.
        scenesRequired = false;
        flashRequired = false;
        videoRequired = false;

        bytesRequired = 0;

        // -1 is the bundle version used when no size list exists.
        int usableSceneVersion = -1;

        string XSCENE_NAME = "fc-scenes.unity3d";
        string XFLASH_NAME = "editor_menu.bytes";
        // The variant depends on screen width: 1280 wide gets intro_1024x600.3gp, 960 wide gets
        // intro_800x450.3gp. The list key uses this full name, but the file is stored locally as
        // intro.3gp, the path the movie player opens.
        var XVIDEO_NAME = "intro_" + (defaultRes.width > 960 ? "1024x600" : "800x450") + ".3gp";

        string XVIDEO_NAME_SHORT = "intro.3gp";

        string XHASH_NAME = "hash.txt";

        SCENE_NAME = XSCENE_NAME;
        FLASH_NAME = XFLASH_NAME;
        VIDEO_NAME = XVIDEO_NAME;

        string FLASH_PATH = Application.persistentDataPath + "/" + FLASH_NAME;
        string VIDEO_PATH = Application.persistentDataPath + "/" + XVIDEO_NAME_SHORT;
        string HASH_PATH = Application.persistentDataPath + "/" + XHASH_NAME;

        file_sizes = null;

        // check hash

        if (Application.internetReachability != NetworkReachability.NotReachable) {
            Debug.Log("[DLC] Has Network");

            // When online the list is refreshed first; it is written to disk only if the request
            // succeeded, so a failed request leaves the previously saved list in use.
            download_hash = new WWW(baseURL + XHASH_NAME);
            yield return download_hash;

            if (download_hash.error == null && download_hash.text != null) {
                Debug.Log("[DLC] Saving New Hash");
                File.WriteAllText(HASH_PATH, download_hash.text);
            }

            download_hash.Dispose();
            download_hash = null;
        }

        if (File.Exists(HASH_PATH)) {
            Debug.Log("[DLC] Loading Hash From Filesystem");

            file_sizes = new Hashtable();

            var hashtext = File.ReadAllText(HASH_PATH);
            // Each non-empty line holds a name and a value separated by one space; the value stays
            // a string and is parsed where used. Names must be unique, because Hashtable.Add
            // throws on a duplicate key.
            var lines = hashtext.Split('\n');

            for (int i = 0; i < lines.Length; i++) {
                if (lines[i] != string.Empty) {
                    var entries = lines[i].Split(' ');
                    file_sizes.Add(entries[0], entries[1]);
                }
            }

            // Exactly four entries are accepted. Any other count discards the list and shows the
            // no-network screen, whose retry button runs this coroutine again and fetches a fresh
            // list when online.
            if (file_sizes.Count != 4) {
                Debug.Log("[DLC] Hash File Invalid - Setting to Network Error to Force Restart and Re-Download");
                file_sizes = null;

                state = DL_STATE.NO_NETWORK;
                yield break;
            }
        }
        else {
            Debug.Log("[DLC] No Hash Found - Marking All for Download");

            // Without a list nothing can be compared, so all three files are fetched and the size
            // checks below are skipped.
            scenesRequired = true;
            flashRequired = true;
            videoRequired = true;
        }

        if (file_sizes != null) {
            // check cache for scenes first

            usableSceneVersion = Convert.ToInt32((string) file_sizes[SCENE_NAME]);

            // HACK: version changed. force redownload
            if (usableSceneVersion == 40126324) {
                usableSceneVersion = 1;
            }

            Debug.Log("[DLC] Checking Scenes");

            // The scene entry serves both as the cache version checked here and, parsed again, as
            // the byte count added to bytesRequired.
            if (!Caching.IsVersionCached(SCENE_NAME, usableSceneVersion)) {
                Debug.Log("[DLC] Valid Scenes Version Not On Device - Download Required");

                scenesRequired = true;

                Debug.Log("[DLC] Clearing Old Scenes Cache");
                // CleanCache empties the whole bundle cache, not only older versions of this
                // bundle, before the new version is fetched.
                Caching.CleanCache();

                bytesRequired += long.Parse((string) file_sizes[SCENE_NAME]);
            }
            else {
                Debug.Log("[DLC] Valid Scenes Version On Device");
            }

            // Then flash
            Debug.Log("[DLC] Checking Flash");

            // The flash file counts as valid only if it exists and its length equals the listed
            // size exactly; any other file is deleted so the later write starts from nothing.
            if (!File.Exists(FLASH_PATH) || long.Parse((string) file_sizes[FLASH_NAME]) !=
                new FileInfo(FLASH_PATH).Length) {
                Debug.Log("[DLC] Valid Flash Not On Device - Download Required");

                flashRequired = true;

                Debug.Log("[DLC] Deleting Previous Flash");

                if (File.Exists(FLASH_PATH)) {
                    File.Delete(FLASH_PATH);
                }

                bytesRequired += long.Parse((string) file_sizes[FLASH_NAME]);
            }
            else {
                Debug.Log("[DLC] Valid Flash Found On Device");
            }

            // the video
            Debug.Log("[DLC] Checking Video");

            // Same rule as for the flash file, comparing the local intro.3gp with the size listed
            // under the resolution-specific name.
            if (!File.Exists(VIDEO_PATH) || long.Parse((string) file_sizes[VIDEO_NAME]) !=
                new FileInfo(VIDEO_PATH).Length) {
                Debug.Log("[DLC] Valid Video Not On Device - Download Required");

                videoRequired = true;

                Debug.Log("[DLC] Deleting Previous Video");

                if (File.Exists(VIDEO_PATH)) {
                    File.Delete(VIDEO_PATH);
                }

                bytesRequired += long.Parse((string) file_sizes[VIDEO_NAME]);
            }
            else {
                Debug.Log("[DLC] Valid Video Found On Device");
            }
        }

        Debug.Log("[DLC] Scenes Required: " + scenesRequired);
        Debug.Log("[DLC] Flash Required: " + flashRequired);
        Debug.Log("[DLC] Video Required: " + videoRequired);

        Debug.Log("[DLC] Bytes Required: " + bytesRequired);

        if (scenesRequired || flashRequired || videoRequired) {
            Debug.Log("[DLC] Download Is Required");

            // Only the no-network case ends the run here; a carrier connection asks for consent
            // and WiFi starts downloading at once.
            if (Application.internetReachability == NetworkReachability.NotReachable) {
                Debug.Log("[DLC] No Network - Error");
                state = DL_STATE.NO_NETWORK;

                yield break;
            }
            else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
                Debug.Log("[DLC] No WiFi - Warning");
                state = DL_STATE.NO_WIFI;
            }
            else {
                Debug.Log("[DLC] Active WiFi - Starting Download");
                state = DL_STATE.DOWNLOADING;
            }
        }
        else {
            Debug.Log("[DLC] Download Is Not Required");

            state = DL_STATE.FINISHED;
        }

        // Holds the coroutine one frame at a time until the continue button in OnGUI sets
        // DOWNLOADING.
        while (state == DL_STATE.NO_WIFI) {
            Debug.Log("[DLC] Waiting For WiFi");
            yield return null;
        }

        // Restarts the stall timer so the time spent waiting for consent does not count against
        // the download.
        prevTick = DateTime.Now.Ticks;
        localTimeout = TIMEOUT * 1000;

        // If we don't check the version and delete the old data, we
        // won't be able to cache multiple versions of the game's app bundle; dlc is caching per gameObject name
        Debug.Log("[DLC] Loading or Downloading Scene: " + usableSceneVersion);

        // Runs even when nothing needs downloading; with the version already cached, the bundle
        // comes from the cache instead of the network.
        download_scenes = WWW.LoadFromCacheOrDownload(baseURL + SCENE_NAME, usableSceneVersion);
        yield return download_scenes;

        // NETWORK_ERROR may have been set by Update during the wait, for lost reachability or
        // stalled progress; Update then also disposes and nulls the request, hence the null
        // checks.
        if (state == DL_STATE.NETWORK_ERROR || (download_scenes != null && download_scenes.error != null)) {
            state = DL_STATE.NETWORK_ERROR;
            if (download_scenes != null) Debug.LogError("[DLC] " + download_scenes.error);
            yield break;
        }
        else if (!Caching.IsVersionCached(SCENE_NAME, usableSceneVersion)) {
            // A request that finished without error but left the version uncached is reported as
            // lack of storage space.
            state = DL_STATE.SPACE_ERROR;
            yield break;
        }

        // Kept in a field so the error cleanup in Update can unload it.
        if (download_scenes != null) bundle = download_scenes.assetBundle;

        if (flashRequired) {
            Debug.Log("[DLC] Downloading Flash");

            download_flash = new WWW(baseURL + FLASH_NAME);
            yield return download_flash;

            if (state == DL_STATE.NETWORK_ERROR || (download_flash != null && download_flash.error != null)) {
                state = DL_STATE.NETWORK_ERROR;
                if (download_flash != null) Debug.LogError("[DLC] " + download_flash.error);
                yield break;
            }

            if (download_flash != null) {
                File.WriteAllBytes(FLASH_PATH, download_flash.bytes);
            }

            // A written file shorter than the listed size, or empty when there is no list, is
            // reported as lack of space; a 500000 byte entry with a 499000 byte file fails.
            if (!File.Exists(FLASH_PATH) || new FileInfo(FLASH_PATH).Length <
                (file_sizes != null ? long.Parse((string) file_sizes[FLASH_NAME]) : 1)) {
                state = DL_STATE.SPACE_ERROR;
                yield break;
            }
        }

        if (videoRequired) {
            Debug.Log("[DLC] Downloading Video");

            download_video = new WWW(baseURL + VIDEO_NAME);
            yield return download_video;

            if (state == DL_STATE.NETWORK_ERROR || (download_video != null && download_video.error != null)) {
                state = DL_STATE.NETWORK_ERROR;
                if (download_video != null) Debug.LogError("[DLC] " + download_video.error);
                yield break;
            }

            if (download_video != null) {
                File.WriteAllBytes(VIDEO_PATH, download_video.bytes);
            }

            if (!File.Exists(VIDEO_PATH) || new FileInfo(VIDEO_PATH).Length <
                (file_sizes != null ? long.Parse((string) file_sizes[VIDEO_NAME]) : 1)) {
                state = DL_STATE.SPACE_ERROR;
                yield break;
            }
        }

        // Reaching this line means all needed files are present; the requests are disposed here
        // because the error cleanup in Update no longer applies.
        state = DL_STATE.FINISHED;

        if (download_scenes != null) {
            download_scenes.Dispose();
            download_scenes = null;
        }

        if (download_flash != null) {
            download_flash.Dispose();
            download_flash = null;
        }

        if (download_video != null) {
            download_video.Dispose();
            download_video = null;
        }

        m_initFinished = true;		//initialize managers during movie playing
    }

    private void OnGUI() {
        // Clears to black on every GUI event so nothing from an earlier screen stays visible.
        GL.Clear(true, true, Color.black);
        int sizeModifier = 2;
        // Buttons get twice the measured size of their label text.
        int buttonSizeModifier = 2;

        Matrix4x4 matrixOrig;
            matrixOrig = new Matrix4x4();
            // Every GUI coordinate is multiplied by sizeModifier, so Screen.width / (2 *
            // sizeModifier) is the centre in scaled units; on a 1024 wide screen that is 256,
            // which maps back to pixel 512.
            matrixOrig.SetTRS(Vector3.zero, Quaternion.identity, new Vector3(sizeModifier, sizeModifier, 1));
            GUI.matrix = matrixOrig;
        GUIStyle style = new GUIStyle();
        style.normal.textColor = Color.white;
        switch (state) {
            case DL_STATE.NO_NETWORK: {
                string fromRubyText = TextManager.getString("download_addl");
                string networkText = TextManager.getString("download_activenetwork");
                string retryText = TextManager.getString("download_retry");
                string exitText = TextManager.getString("download_exit");


                float fromRubyTextWidth = style.CalcSize(new GUIContent(fromRubyText)).x;
                float fromRubyTextHeight = style.CalcSize(new GUIContent(fromRubyText)).y;

                float networkTextWidth = style.CalcSize(new GUIContent(networkText)).x;
                float networkTextHeight = style.CalcSize(new GUIContent(networkText)).y;

                float retryTextWidth = style.CalcSize(new GUIContent(retryText)).x * buttonSizeModifier;
                float retryTextHeight = style.CalcSize(new GUIContent(retryText)).y * buttonSizeModifier;

                float exitTextWidth = style.CalcSize(new GUIContent(exitText)).x * buttonSizeModifier;
                float exitTextHeight = style.CalcSize(new GUIContent(exitText)).y * buttonSizeModifier;

                // The title sits directly above the message, and the message is centred vertically
                // on the screen middle.
                Rect fromRubyTextRect = new Rect(
                    Screen.width / (2 * sizeModifier) - fromRubyTextWidth / 2.0f,
                    Screen.height / (2 * sizeModifier) - (fromRubyTextHeight + networkTextHeight / 2.0f),
                    fromRubyTextWidth,
                    fromRubyTextHeight);

                Rect networkTextRect = new Rect(
                    Screen.width / (2 * sizeModifier) - networkTextWidth / 2.0f,
                    Screen.height / (2 * sizeModifier) - networkTextHeight / 2.0f,
                    networkTextWidth,
                    networkTextHeight);

                // Retry ends at the centre line and exit starts there, so the two buttons sit side
                // by side below the message.
                Rect retryTextRect = new Rect(
                    Screen.width / (2 * sizeModifier) - retryTextWidth,
                    Screen.height / (2 * sizeModifier) + networkTextHeight / 2.0f,
                    retryTextWidth,
                    retryTextHeight);

                Rect exitTextRect = new Rect(
                    Screen.width / (2 * sizeModifier),
                    Screen.height / (2 * sizeModifier) + networkTextHeight / 2.0f,
                    exitTextWidth,
                    exitTextHeight);

                GUI.Label(fromRubyTextRect, fromRubyText, style);
                GUI.Label(networkTextRect, networkText, style);
                // A fresh coroutine repeats the whole check, starting with the list download.
                if (GUI.Button(retryTextRect, retryText)) {
                    StartCoroutine(LoadOrDownloadScenes());
                }
                if (GUI.Button(exitTextRect, exitText)) {
                    Quit();
                }

                break;
            }

            case DL_STATE.NO_WIFI: {
                string fromRubyText = TextManager.getString("download_addl");
                string wifiText = TextManager.getString("download_wifi");
                string continueText = TextManager.getString("download_continue");

                float fromRubyTextWidth = style.CalcSize(new GUIContent(fromRubyText)).x;
                float fromRubyTextHeight = style.CalcSize(new GUIContent(fromRubyText)).y;

                float wifiTextWidth = style.CalcSize(new GUIContent(wifiText)).x;
                float wifiTextHeight = style.CalcSize(new GUIContent(wifiText)).y;

                float continueTextWidth = style.CalcSize(new GUIContent(continueText)).x * buttonSizeModifier;
                float continueTextHeight = style.CalcSize(new GUIContent(continueText)).y * buttonSizeModifier;

                Rect fromRubyTextRect = new Rect(
                    Screen.width / (2 * sizeModifier) - fromRubyTextWidth / 2.0f,
                    Screen.height / (2 * sizeModifier) - (fromRubyTextHeight + wifiTextHeight / 2.0f),
                    fromRubyTextWidth,
                    fromRubyTextHeight);

                Rect networkTextRect = new Rect(
                    Screen.width / (2 * sizeModifier) - wifiTextWidth / 2.0f,
                    Screen.height / (2 * sizeModifier) - wifiTextHeight / 2.0f,
                    wifiTextWidth,
                    wifiTextHeight);

                Rect retryTextRect = new Rect(
                    Screen.width / (2 * sizeModifier) - continueTextWidth / 2.0f,
                    Screen.height / (2 * sizeModifier) + wifiTextHeight / 2.0f,
                    continueTextWidth,
                    continueTextHeight);

				GUI.Label(fromRubyTextRect, fromRubyText, style);
				GUI.Label(networkTextRect, wifiText, style);
                if (GUI.Button(retryTextRect, continueText)) {
                    // Ends the wait loop in the coroutine, which then starts the requests.
                    state = DL_STATE.DOWNLOADING;
                }

                break;
            }

            case DL_STATE.DOWNLOADING: {
                string downloadingText = TextManager.getString("download_dling");
                // Received over required bytes, truncated to whole percent: 1000000 of 2500000
                // gives 40%. Without a size list bytesRequired is 0 and the text stays at 0%.
                string progressText = TextManager.getString("download_progress") + " " +
                                      (bytesRequired > 0 ? (int) (((float) bytesReceived / (float) bytesRequired) * 100.0f) : 0) + "%";

                float downloadingTextWidth = style.CalcSize(new GUIContent(downloadingText)).x;
                float downloadingTextHeight = style.CalcSize(new GUIContent(downloadingText)).y;

                float progressTextWidth = style.CalcSize(new GUIContent(progressText)).x;
                float progressTextHeight = style.CalcSize(new GUIContent(progressText)).y;

                Rect downloadingTextRect = new Rect(
                    Screen.width / (2 * sizeModifier) - downloadingTextWidth / 2.0f,
                    Screen.height / (2 * sizeModifier) - downloadingTextHeight,
                    downloadingTextWidth,
                    downloadingTextHeight);

                Rect progressTextRect = new Rect(
                    Screen.width / (2 * sizeModifier) - progressTextWidth / 2.0f,
                    Screen.height / (2 * sizeModifier),
                    progressTextWidth,
                    progressTextHeight);

                GUI.Label(downloadingTextRect, downloadingText, style);
                GUI.Label(progressTextRect, progressText, style);

                break;
            }

            case DL_STATE.NETWORK_ERROR: {
                string fromRubyText = TextManager.getString("download_addl");
                string networkText = TextManager.getString("download_neterror");
                string retryText = TextManager.getString("download_retry");
                string exitText = TextManager.getString("download_exit");

                float fromRubyTextWidth = style.CalcSize(new GUIContent(fromRubyText)).x;
                float fromRubyTextHeight = style.CalcSize(new GUIContent(fromRubyText)).y;

                float networkTextWidth = style.CalcSize(new GUIContent(networkText)).x;
                float networkTextHeight = style.CalcSize(new GUIContent(networkText)).y;

                float retryTextWidth = style.CalcSize(new GUIContent(retryText)).x * buttonSizeModifier;
                float retryTextHeight = style.CalcSize(new GUIContent(retryText)).y * buttonSizeModifier;

                float exitTextWidth = style.CalcSize(new GUIContent(exitText)).x * buttonSizeModifier;
                float exitTextHeight = style.CalcSize(new GUIContent(exitText)).y * buttonSizeModifier;

                Rect fromRubyTextRect = new Rect(
                    Screen.width / (2 * sizeModifier) - fromRubyTextWidth / 2.0f,
                    Screen.height / (2 * sizeModifier) - (fromRubyTextHeight + networkTextHeight / 2.0f),
                    fromRubyTextWidth,
                    fromRubyTextHeight);

                Rect networkTextRect = new Rect(
                    Screen.width / (2 * sizeModifier) - networkTextWidth / 2.0f,
                    Screen.height / (2 * sizeModifier) - networkTextHeight / 2.0f,
                    networkTextWidth,
                    networkTextHeight);

                Rect retryTextRect = new Rect(
                    Screen.width / (2 * sizeModifier) - retryTextWidth,
                    Screen.height / (2 * sizeModifier) + networkTextHeight / 2.0f,
                    retryTextWidth,
                    retryTextHeight);

                Rect exitTextRect = new Rect(
                    Screen.width / (2 * sizeModifier),
                    Screen.height / (2 * sizeModifier) + networkTextHeight / 2.0f,
                    exitTextWidth,
                    exitTextHeight);

                GUI.Label(fromRubyTextRect, fromRubyText, style);
                GUI.Label(networkTextRect, networkText, style);
                if (GUI.Button(retryTextRect, retryText)) {
                    StartCoroutine(LoadOrDownloadScenes());
                }
                if (GUI.Button(exitTextRect, exitText)) {
                    Quit();
                }

                break;
            }

            case DL_STATE.SPACE_ERROR: {
                string fromRubyText = TextManager.getString("download_addl");
                string spaceText = TextManager.getString("download_spaceerror");
                string retryText = TextManager.getString("download_retry");
                string exitText = TextManager.getString("download_exit");

                float fromRubyTextWidth = style.CalcSize(new GUIContent(fromRubyText)).x;
                float fromRubyTextHeight = style.CalcSize(new GUIContent(fromRubyText)).y;

                float spaceTextWidth = style.CalcSize(new GUIContent(spaceText)).x;
                float spaceTextHeight = style.CalcSize(new GUIContent(spaceText)).y;

                float retryTextWidth = style.CalcSize(new GUIContent(retryText)).x * buttonSizeModifier;
                float retryTextHeight = style.CalcSize(new GUIContent(retryText)).y * buttonSizeModifier;

                float exitTextWidth = style.CalcSize(new GUIContent(exitText)).x * buttonSizeModifier;
                float exitTextHeight = style.CalcSize(new GUIContent(exitText)).y * buttonSizeModifier;

                Rect fromRubyTextRect = new Rect(
                    Screen.width / (2 * sizeModifier) - fromRubyTextWidth / 2.0f,
                    Screen.height / (2 * sizeModifier) - (fromRubyTextHeight + spaceTextHeight / 2.0f),
                    fromRubyTextWidth,
                    fromRubyTextHeight);

                Rect networkTextRect = new Rect(
                    Screen.width / (2 * sizeModifier) - spaceTextWidth / 2.0f,
                    Screen.height / (2 * sizeModifier) - spaceTextHeight / 2.0f,
                    spaceTextWidth,
                    spaceTextHeight);

                Rect retryTextRect = new Rect(
                    Screen.width / (2 * sizeModifier) - retryTextWidth,
                    Screen.height / (2 * sizeModifier) + spaceTextHeight / 2.0f,
                    retryTextWidth,
                    retryTextHeight);

                Rect exitTextRect = new Rect(
                    Screen.width / (2 * sizeModifier),
                    Screen.height / (2 * sizeModifier) + spaceTextHeight / 2.0f,
                    exitTextWidth,
                    exitTextHeight);

				GUI.Label(fromRubyTextRect, fromRubyText, style);
				GUI.Label(networkTextRect, spaceText, style);
                if (GUI.Button(retryTextRect, retryText)) {
                    StartCoroutine(LoadOrDownloadScenes());
                }
                if (GUI.Button(exitTextRect, exitText)) {
                    Quit();
                }

                break;
            }

            // The loading text covers both the initial check and the time after the downloads
            // until the movie starts.
            case DL_STATE.CHECKING:
            case DL_STATE.FINISHED: {
                string loadingText = TextManager.getString("download_loading") + "...";

                float loadingTextWidth = style.CalcSize(new GUIContent(loadingText)).x;
                float loadingTextHeight = style.CalcSize(new GUIContent(loadingText)).y;

                Rect loadingTextRect = new Rect(
                    Screen.width / (2 * sizeModifier) - loadingTextWidth / 2.0f,
                    Screen.height / (2 * sizeModifier) - loadingTextHeight / 2.0f,
                    loadingTextWidth,
                    loadingTextHeight);

                GUI.Label(loadingTextRect, loadingText, style);

                break;
            }
        }
    }
    /// <summary>
    /// Quits 0.2 seconds after the exit button press, from a coroutine.
    /// </summary>
    private IEnumerator WaitAndQuit() {
        yield return new WaitForSeconds(0.2f);
        Application.Quit();
    }

    public void Quit() {
        StartCoroutine(WaitAndQuit());
    }

    private void Update() {
        // The manager start and the movie update both wait until more than TICK_DELAY frames have
        // passed.
        m_tickCount++;

        if (m_tickCount > TICK_DELAY) {
            UpdateIntroMovie();
        }

        // The movie is marked played in the frame that starts it, and this check runs before that
        // block, so the game starts on the following frame.
        if (m_moviePlayed && !m_gameStarted) {
            StartGame();
            m_gameStarted = true;
        }

        // Clearing the flag makes manager creation and the movie start run a single time.
        if (m_initFinished && m_tickCount > TICK_DELAY) {
            m_initFinished = false;

            // Create the persistent singletons here to make them initialized during intro movie playing
            if (GlobalManager.instance == null)
                Debug.LogWarning("Can't create GlobalManager.");
            else
                Debug.Log("GlobalManager successfully created.");

            GL.Clear(true, true, Color.black);
            PlayIntroMovie();
        }

        // Progress bookkeeping runs only while DOWNLOADING; losing reachability switches to the
        // error screen at once.
        if (state == DL_STATE.DOWNLOADING) {
            if (Application.internetReachability == NetworkReachability.NotReachable) {
                state = DL_STATE.NETWORK_ERROR;
            }
            else {
                // track bytes progress
                if (file_sizes != null) {
                    // With a list, each required file's listed size is multiplied by its request's
                    // progress: a 2000000 byte bundle at 0.5 plus a flash request not yet started
                    // gives 1000000. The scene request also exists when the bundle comes from
                    // cache, so the scenesRequired flag keeps it out of the sum.
                    bytesReceived = 0;

                    if (scenesRequired && download_scenes != null) {
                        bytesReceived += (long) ((long.Parse((string) file_sizes[SCENE_NAME])) *
                                                 download_scenes.progress);
                    }

                    if (flashRequired && download_flash != null) {
                        bytesReceived += (long) ((long.Parse((string) file_sizes[FLASH_NAME])) *
                                                 download_flash.progress);
                    }

                    if (videoRequired && download_video != null) {
                        bytesReceived += (long) ((long.Parse((string) file_sizes[VIDEO_NAME])) *
                                                 download_video.progress);
                    }
                }
                else {
                    // Without a list the requests' own progress, in thousandths, shows that the download moves on.
                    bytesReceived = (long) (((download_scenes != null ? download_scenes.progress : 0f) +
                                             (download_flash != null ? download_flash.progress : 0f) +
                                             (download_video != null ? download_video.progress : 0f)) * 1000);
                }

                // DateTime ticks are 100 ns, so dividing by 10000 gives the milliseconds since the
                // previous frame.
                int elapsedTicks = (int) ((DateTime.Now.Ticks - prevTick) / 10000);
                prevTick = DateTime.Now.Ticks;

                // Unchanged progress spends the elapsed milliseconds from the 60000 ms budget, and
                // any change refills it; sixty seconds without change sets NETWORK_ERROR, which
                // the coroutine and the cleanup below react to.
                if (bytesReceived == oldBytesReceived) {
                    localTimeout -= elapsedTicks;

                    if (localTimeout < 0) {
                        state = DL_STATE.NETWORK_ERROR;
                    }
                }
                else {
                    localTimeout = TIMEOUT * 1000;
                }

                oldBytesReceived = bytesReceived;
            }
        }

        // After an error the bundle is unloaded, keeping objects already loaded from it, and the
        // requests are disposed. Nulling the fields makes this block do nothing on later frames
        // and lets a retry start fresh.
        if (state == DL_STATE.NETWORK_ERROR || state == DL_STATE.SPACE_ERROR) {
            if (bundle != null) {
                bundle.Unload(false);
                bundle = null;
            }

            if (download_scenes != null) {
                download_scenes.Dispose();
                download_scenes = null;
            }

            if (download_flash != null) {
                download_flash.Dispose();
                download_flash = null;
            }

            if (download_video != null) {
                download_video.Dispose();
                download_video = null;
            }
        }
    }

    /// <summary>
    /// If the save still needs the first tutorial mission, the first location's current mission
    /// goes to RunLevel; otherwise the session is set to load the menu without pausing and to
    /// refresh the server config. Both paths then switch to loading_scene.
    /// </summary>
    public static void StartGame() {
         if (SaveManager.instance.needToLoadFirstTutorialMission) {
             //run first tutorial mission
            SessionData.instance.RunLevel(Config.instance.allLocationData[0].currentMission, false);
        } else {
            SessionData.instance.SceneToLoad = "menu";
            SessionData.instance.PauseAfterLoadingDone = false;
            SessionData.instance.NeedServerConfigUpdate = true;
        }
        GL.Clear(true, true, Color.black);
        Application.LoadLevel("loading_scene");
    }

    private void PlayIntroMovie() {
        // Plays the file saved as intro.3gp in persistent storage, cancelled by a touch; the flag
        // set afterwards lets Update start the game.
        iPhoneUtils.PlayMovieURL(Application.persistentDataPath + "/intro.3gp", Color.black,
                                 iPhoneMovieControlMode.CancelOnTouch, iPhoneMovieScalingMode.AspectFit);
        m_moviePlayed = true;
    }

    private void UpdateIntroMovie() {
    }
}
