/*
 * Runs one mission's lifecycle. Every frame, Update checks the mission status, and while playing
 * it counts down any time limit. Game events come in through ProcessGameEvent, which forwards each
 * one to the session and turns some of them into Win or Fail. Only the first outcome takes effect.
 * Once an outcome is set, leaderboards are reported and, after the win or lose sound, the loading
 * scene is loaded to return to the menu. PauseGameplay and ResumeGameplay freeze and restore the
 * scene for the loading screen's tap-to-continue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameplayManager : MonoBehaviour {
    //singleton
    public static GameplayManager   m_Instance;

    /// <summary>
    /// Only some events change the outcome or show a message in ProcessGameEvent. The rest, such as
    /// EnemyHumanKilled, WavePassed or StartShoot, are only forwarded to the session.
    /// </summary>
    public enum GameEvent {
        None = 0,
        PlayerOutOfHealth,
        CivilianKilled,
        EnemyHumanKilled,
        VehicleKilled,
        HelicopterKilled,
        WavePassed,
        BossKilled,
        SpyReachedEnd,
        CaravanReachedEnd,
        AllEnemiesKilled,
        Headshot,
        StartShoot,
        EndShoot,
        InstantWin,
        InstantLose,
		TimeElapsedLoose,
		TimeElapsedWin
    }

    public enum Status {
        Playing,
        Win,
        Fail
    } ;

    /// <summary>
    /// Set by onWarTimer and never cleared here, so enemies are alerted only on the first call.
    /// </summary>
    public bool m_isWarTime;

    //current mission state
    private Status m_status;
    

	/// <summary>
	/// Seconds between the outcome and loading the recap scene. It is 1 second until Win or Fail
	/// replaces it with the win or lose sound's length.
	/// </summary>
	private float m_popupDelay;
	/// <summary>
	/// Seconds of time left at which CheckGameTime plays the timed win or lose animation, once per
	/// mission.
	/// </summary>
	private float m_winAnimationTime = 3.0f;
	private float m_loseAnimationTime = 1.0f;

	private float m_gameTimeLeft;
	public float GameTimeLeft {get { return m_gameTimeLeft;}}

    //time pause
    List<MonoBehaviour> m_listOfPaused;
    float   m_savedTimeScale;
	/// <summary>
	/// Stops the time-limit animation from replaying on every frame after its threshold is crossed.
	/// </summary>
	bool m_timeConditionAnimated;

    public Status status { get { return m_status; } }

    void Awake() 
    {
        // The static instance is how SceneLoader and other scripts reach the running manager.
        m_Instance = this;

        // Loaded additively, so the HUD objects join this mission scene instead of replacing it.
        Application.LoadLevelAdditive("hud2_scene");
        m_popupDelay = 1.0f;
    }

    // Use this for initialization
    void Start () {
        m_status = Status.Playing;

		if (SessionData.instance.missionData != null)
		{
			// The countdown starts at the mission's limit value but only decreases for the Loose
			// and Win limit types.
			m_gameTimeLeft = SessionData.instance.missionData.TimeLimitValue;
			m_timeConditionAnimated = false;
			CFlurry.LogCustomEvent ("FC_MISSION_STARTED", SessionData.instance.missionData.id_string, SaveManager.instance.currentChapter.number);
		}

		// Sets the flag the persistent loader waits for before it can finish, together with its
		// async load being done.
		SceneLoader.CloseLoadingScreen();

        if (SessionData.instance.MissionsTestBehaviour)
        {
            SessionData.instance.TestNextMissionDelayed();
        }
    }

    void Update()
    {
        CheckGameStatus();
        if (PopupBuyIAP.Instance == null)
        {
            GlobalManager.instance.CheckIAPRetrievePurchasedProduct();
        }       
    }

    private void ReportLeaderboards()
    {
        // missions completed
        GlobalManager.instance.ReportLeaderboard(SaveManager.instance.currentChapter.number, "1007627");
        // kills
        GlobalManager.instance.ReportLeaderboard(GameStatistics.getValue("kills"), "1007637");
        // kills in a row, with this session's best stored first
        GameStatistics.setValue("kills_in_a_row", SessionData.instance.max_multikills);
        GlobalManager.instance.ReportLeaderboard(GameStatistics.getValue("kills_in_a_row"), "1007657");
        // headshots
        GlobalManager.instance.ReportLeaderboard(GameStatistics.getValue("headshots"), "1007647");
        // missions completed
        GlobalManager.instance.ReportLeaderboard(GameStatistics.getValue("completed_missions"), "1007617");
    }

    private void CheckGameStatus()
    {
        switch (m_status) {
        case Status.Win:
            // IsInvoking stops leaderboards from being reported and the recap from being
            // rescheduled on every frame while the delayed call is pending. DisplayMissionRecap
            // then disables this component, so Update stops.
            if (!IsInvoking("DisplayMissionRecap")) {
                ReportLeaderboards();
                Invoke("DisplayMissionRecap", m_popupDelay);
            }
            break;
        case Status.Fail:
            if (!IsInvoking("DisplayMissionRecap")) {
                ReportLeaderboards();
                Invoke("DisplayMissionRecap", m_popupDelay);
            }
            break;
        case Status.Playing:
            CheckGameTime();
            break;
        }
    }

    private void CheckGameTime()
    {
		
		SessionData session = SessionData.instance;
		MissionData mission = session.missionData;
		if (mission == null) return;

		// Only the Loose and Win types count down. Any other type skips the timer, but session
		// time below still advances.
		switch (mission.TimeLimitType)
		{
		case MissionData.TimeLimit.Loose:
		
			m_gameTimeLeft -= Time.deltaTime;

			// Example: with a 60-second Loose limit, the check passes after 59 seconds. The
			// animation fires on that frame, and the flag stops it from repeating.
			if (!m_timeConditionAnimated && m_gameTimeLeft <= m_loseAnimationTime)
			{
				AnimateTimedLoseCondition();
				m_timeConditionAnimated = true;
			}

			if (m_gameTimeLeft <= 0.0f)
			{
				ProcessGameEvent(GameEvent.TimeElapsedLoose);
			}
			break;

		case MissionData.TimeLimit.Win:
			
			m_gameTimeLeft -= Time.deltaTime;

			// Example: with a 60-second Win limit, the strike animation starts after 57 seconds, 3
			// seconds before TimeElapsedWin ends the mission.
			if (!m_timeConditionAnimated && m_gameTimeLeft <= m_winAnimationTime)
			{
				AnimateTimedWinCondition();
				m_timeConditionAnimated = true;
			}

			if (m_gameTimeLeft <= 0.0f)
			{
				ProcessGameEvent(GameEvent.TimeElapsedWin);
			}
			break;
		}


		// The status is read after any time-out event above, so the frame that ends the mission is
		// not added to the session time.
		if (status == Status.Playing)
		{
			session.UpdateTime(Time.deltaTime);
		}
		

    }

    private void PrepareFinish()
    {
        PlayerBehaviour.m_Instance.SetInvulnerable(true);

        HUD_TutorialHandler.Instance.UnlockControls();
        HUD_TutorialHandler.Instance.HideHintPopup();
        HUD_ControlsEventsHandling.Instance.SetEnabled(false);
        // Time scale is forced to 1 so that the Invoke delay and WaitForSeconds in the end
        // sequence run at normal speed.
        Time.timeScale = 1f;
    }
    
    /// <summary>
    /// reason is a text key resolved with TextManager. The call returns at once if an outcome is
    /// already set.
    /// </summary>
    public void Fail(string reason)
    {
        if (m_status == Status.Fail || m_status == Status.Win) return;

        HUD_MessageManager.Instance.ShowRecapMessage(TextManager.getString("mission_recap_title_failed"), Color.red);

        PrepareFinish();

        // Once the status is Fail, CheckGameStatus schedules the recap on the next Update.
        m_status = Status.Fail;
       
        SessionData.instance.OnFailLevel(TextManager.getString(reason));

        MusicController.Instance.SetVolume(0f, 0.5f);
        
        // The lose sound's length sets the recap delay, the player's lose delay and when music
        // volume returns, so the menu loads after the sound has played.
        m_popupDelay = PlayerBehaviour.Data.SoundLose.length;
        AudioManager.Play(PlayerBehaviour.Data.SoundLose);
        StartCoroutine(WaitAndEnableMusicVolume(m_popupDelay));
        
        PlayerBehaviour.m_Instance.DoLose(m_popupDelay);

        CFlurry.LogCustomEvent ("FC_MISSION_FAILED", TextManager.getString(reason), SaveManager.instance.currentChapter.number);

    }

    public void Win()
    {
        if (m_status == Status.Fail || m_status == Status.Win) return;

        HUD_MessageManager.Instance.ShowRecapMessage(TextManager.getString("mission_recap_title_complete"), Color.white);

        PrepareFinish();
        SessionData.instance.OnWinLevel();
        
        MusicController.Instance.SetVolume(0f, 0.5f);

        m_popupDelay = PlayerBehaviour.Data.SoundWin.length;
        AudioManager.Play(PlayerBehaviour.Data.SoundWin);
        StartCoroutine(WaitAndEnableMusicVolume(m_popupDelay));

        if (m_status != Status.Fail) {
            m_status = Status.Win;
            PlayerBehaviour.m_Instance.DoWin(m_popupDelay);

        }

        // Counted on every accepted win. Timed wins also add timer_missions_completed in
        // ProcessGameEvent.
        GameStatistics.addValue("completed_missions");

        if (SessionData.instance.missionData != null) {
            CFlurry.LogCustomEvent ("FC_MISSION_COMPLETE", SessionData.instance.missionData.id_string, SaveManager.instance.currentChapter.number);
        }

    }

    /// <summary>
    /// Waits in scaled time, which PrepareFinish has set back to 1, then raises the music to full
    /// volume.
    /// </summary>
    IEnumerator WaitAndEnableMusicVolume(float time)
    {
        yield return new WaitForSeconds(time);
        MusicController.Instance.SetVolume(1f, 0.5f);
    }

    /// <summary>
    /// Disables every enabled MonoBehaviour in the scene, including this manager, and sets time
    /// scale to 0. Only the behaviours it disabled are recorded, so resuming leaves
    /// already-disabled ones off. A non-null list means paused, which makes a repeated call do
    /// nothing.
    /// </summary>
    public void PauseGameplay()
    {
        if (m_listOfPaused == null)
        {
            var objectsInScene = (MonoBehaviour[]) FindSceneObjectsOfType(typeof(MonoBehaviour));
            m_listOfPaused = new List<MonoBehaviour>();

            foreach (var behaviour in objectsInScene)
            {
                if (behaviour.enabled)
                {
                    m_listOfPaused.Add(behaviour);
                    behaviour.enabled = false;
                }
            }

            // The previous scale is saved so that ResumeGameplay restores it instead of assuming
            // 1.
            m_savedTimeScale = Time.timeScale;

            Time.timeScale = 0f;
        }
    }

    public void ResumeGameplay()
    {
        if (m_listOfPaused != null)
        {
            foreach (var behaviour in m_listOfPaused)
            {
                behaviour.enabled = true;
            }
            // Clearing the list marks the scene as unpaused, so a later pause rebuilds it from the
            // current scene.
            m_listOfPaused = null;
            Time.timeScale = m_savedTimeScale;
        }
    }

    /// <summary>
    /// Runs once through Invoke. The loading scene reads SceneToLoad and NeedServerConfigUpdate, so
    /// the menu loads after a server config refresh.
    /// </summary>
    private void DisplayMissionRecap()
    {

        Debug.Log("mission recap");
        SessionData.instance.SceneToLoad = "menu";
        SessionData.instance.NeedServerConfigUpdate = true;
        Application.LoadLevel("loading_scene");
        enabled = false;
    }

    public void onWarTimer()
    {
        if (!m_isWarTime)
        {
            EnemiesManager.Instance.AlertAllEnemies();
        }

        m_isWarTime = true;
    }

    /// <summary>
    /// Sets time scale back to 1 so the restarted level does not keep a paused or altered scale.
    /// </summary>
    public static void gameRestart()
    {
        SessionData.instance.RestartLevel();
        
        Time.timeScale = 1f;
    }

	/// <summary>
	/// The session sees each event first, even when the outcome is already decided. For
	/// PlayerOutOfHealth, deaths is still incremented then, because Fail returning early does not
	/// skip that line.
	/// </summary>
	public void ProcessGameEvent(GameEvent gameEvent)
	{
		SessionData.instance.ProcessGameEvent(gameEvent);

        switch (gameEvent)
        {
        	case GameEvent.PlayerOutOfHealth:
                Fail("recap_fail_reason_killed");
                GameStatistics.addValue("deaths");
                break;
            case GameEvent.CivilianKilled:
                Fail("recap_fail_reason_civilian");
                break;
            case GameEvent.BossKilled:
                Win();
                break;
			case GameEvent.AllEnemiesKilled:
				Win();
				break;
            case GameEvent.InstantWin:
                Win();
                break;
            case GameEvent.InstantLose:
                Fail("recap_fail_reason_forfeit");
                // Logged after Fail.
                if (SessionData.instance.missionData != null) {
                    CFlurry.LogCustomEvent ("FC_MISSION_QUIT", SessionData.instance.missionData.id_string, SaveManager.instance.currentChapter.number);
                }
                break;
            case GameEvent.Headshot:
                HUD_MessageManager.Instance.AddMessage(TextManager.getString("headshot"), 0);
                break;
            case GameEvent.SpyReachedEnd:
                Fail("recap_fail_reason_spy");
                break;
            case GameEvent.CaravanReachedEnd:
                Fail("recap_fail_reason_caravan");
                break;
			case GameEvent.TimeElapsedLoose:
				Fail("recap_fail_reason_time_out");
				break;
			case GameEvent.TimeElapsedWin:
				Win();
				GameStatistics.addValue("timer_missions_completed");
				break;
        }
	}

    /// <summary>
    /// Called once by CheckGameTime when a timed-win mission gets within m_winAnimationTime of its
    /// limit.
    /// </summary>
    private void AnimateTimedWinCondition()
    {
        FakeStrike.StartStrike(null);
    }

    private void AnimateTimedLoseCondition()
    {
    }

}
