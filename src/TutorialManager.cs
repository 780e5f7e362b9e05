using UnityEngine;

/// <summary>
/// The tutorial of the first three missions. Each step locks the HUD through HUD_TutorialHandler,
/// shows its hint (text id "tutorial_" + the step name in lower case) and moves on once the player
/// has done what it asks. HUD_TutorialHandler calls CheckEvents every frame while enabled. After a
/// part's last step the player plays freely until the mission ends, which finishes the tutorial.
/// </summary>
public class TutorialManager
{
	public enum StateId
	{
		// first mission
		START_FIRST_MISSION,
		FIRST_SHOOT,
		FIRST_KILLS,
		FIND_REFILLER,
		REFILL_AMMO,
		FIRST_KILLS_FINISH_OFF,
		HELICOPTER_INCOMING,
		BOOM,
		COME_TO_ONESELF,
		LOW_HEALTH,
		SWITCH_WEAPON,
		SECOND_KILLS,
		// second mission
		START_SECOND_MISSION,
		CHECK_CUR_WEAPON,
		SWITCH_SCOPE,
		ZOOM,
		SNIPERS_KILLS,
		AIRSTRIKE_PRESS,
		// third mission
		START_THIRD_MISSION,
		GRENADE_LAUNCHED
	}

	/// <summary>
	/// Seconds a step that only shows its hint stays on screen; the blast step is shorter.
	/// </summary>
	private const float HINT_TIME = 3.0f;
	private const float BOOM_TIME = 1.0f;

	public static bool enabled = false;
	public static bool blasted = false;
	public static bool gesturesEnabled = true;
	public static bool isChangeWaveLocked = false;

	private static TutorialManager s_instance;

	private int m_part;
	private StateId m_state;
	private bool m_stepRunning;
	private float m_stepTime;
	/// <summary>
	/// The weapon id, or the airstrikes used, when the step began.
	/// </summary>
	private int m_stepStartValue;
	private bool m_grenadeShown;

	public static TutorialManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new TutorialManager();
			}
			return s_instance;
		}
	}

	public void StartFirstPart()
	{
		StartPart(1, StateId.START_FIRST_MISSION);
	}

	public void StartSecondPart()
	{
		StartPart(2, StateId.START_SECOND_MISSION);
	}

	public void StartThirdPart()
	{
		StartPart(3, StateId.START_THIRD_MISSION);
	}

	/// <summary>
	/// Gestures stay off during the steps, so they cannot get round the locked controls.
	/// </summary>
	private void StartPart(int part, StateId firstStep)
	{
		enabled = true;
		gesturesEnabled = false;
		isChangeWaveLocked = false;
		m_part = part;
		m_grenadeShown = false;
		SetState(firstStep);
	}

	public void Finish()
	{
		enabled = false;
		gesturesEnabled = true;
		isChangeWaveLocked = false;
		m_stepRunning = false;

		HUD_TutorialHandler hud = HUD_TutorialHandler.Instance;
		if (hud != null)
		{
			hud.UnlockControls();
			hud.HideHintPopup();
		}
	}

	private void SetState(StateId state)
	{
		PlayerBehaviour player = PlayerBehaviour.m_Instance;
		HUD_TutorialHandler hud = HUD_TutorialHandler.Instance;

		m_state = state;
		m_stepRunning = true;
		m_stepTime = 0.0f;
		blasted = false;
		m_stepStartValue = state == StateId.AIRSTRIKE_PRESS ? GameStatistics.getValue("airstrikes_used") : player.currentWeaponID;

		// The blast leaves the player at a quarter of his health at most, so the medkit has work.
		float maxHealth = Config.commonSettings.PlayerHealth;
		if (state == StateId.LOW_HEALTH && player.currentHealth > 0.25f * maxHealth)
		{
			player.currentHealth = 0.25f * maxHealth;
		}

		// Masking steps disable only some controls, so every step starts from all unlocked.
		hud.UnlockControls();
		if (state == StateId.FIND_REFILLER)
		{
			hud.LockControls(state, PlayerEngineBehaviour.Instance.IsRefillerLeft() ? -1 : 1);
		}
		else
		{
			hud.LockControls(state);
		}
		hud.ShowHintPopup(TextManager.getString("tutorial_" + state.ToString().ToLowerInvariant()));
	}

	private void ReleaseControls()
	{
		m_stepRunning = false;
		gesturesEnabled = true;
		isChangeWaveLocked = false;
		HUD_TutorialHandler.Instance.UnlockControls();
		HUD_TutorialHandler.Instance.HideHintPopup();
	}

	public void CheckEvents()
	{
		GameplayManager gameplay = GameplayManager.m_Instance;
		if (gameplay.status != GameplayManager.Status.Playing)
		{
			// Winning the third mission (the first location's third, matched by id) completes the tutorial; the
			// third part also runs in other missions played meanwhile, and winning those pays nothing more.
			MissionData third = Config.instance.allLocationData[0].missions[2];
			if (gameplay.status == GameplayManager.Status.Win && m_part == 3 && SessionData.instance.missionData.id_string == third.id_string)
			{
				SaveManager.instance.ApplyReward(Config.instance.GetTutorialReward());
			}
			Finish();
			return;
		}

		PlayerBehaviour player = PlayerBehaviour.m_Instance;
		PlayerEngineBehaviour engine = PlayerEngineBehaviour.Instance;
		WeaponBehaviour weapon = player.getCurrentWeapon();
		// Every part moves on when its first wave has passed.
		bool firstWavePassed = EnemiesManager.Instance.CurrentWaveNumber > 0;
		m_stepTime += Time.deltaTime;

		if (!m_stepRunning)
		{
			if (m_part == 3 && !m_grenadeShown && GrenadeHandler.HaveGrenades)
			{
				m_grenadeShown = true;
				SetState(StateId.GRENADE_LAUNCHED);
			}
			return;
		}

		switch (m_state)
		{
		case StateId.START_FIRST_MISSION:
			if (m_stepTime >= HINT_TIME)
				SetState(StateId.FIRST_SHOOT);
			break;
		case StateId.FIRST_SHOOT:
			if (player.IsShooting())
				SetState(StateId.FIRST_KILLS);
			break;
		case StateId.FIRST_KILLS:
			if (firstWavePassed)
			{
				SetState(StateId.HELICOPTER_INCOMING);
			}
			else if (weapon.getCurrentParams().m_bulletsCount <= 0)
			{
				// The next wave waits while the player fetches ammo.
				isChangeWaveLocked = true;
				SetState(engine.IsRefillerHere() ? StateId.REFILL_AMMO : StateId.FIND_REFILLER);
			}
			break;
		case StateId.FIND_REFILLER:
			if (engine.IsRefillerHere() && !engine.isMoving)
				SetState(StateId.REFILL_AMMO);
			break;
		case StateId.REFILL_AMMO:
			if (weapon.getCurrentParams().m_bulletsCount > 0)
			{
				isChangeWaveLocked = false;
				SetState(StateId.FIRST_KILLS_FINISH_OFF);
			}
			break;
		case StateId.FIRST_KILLS_FINISH_OFF:
			if (firstWavePassed)
				SetState(StateId.HELICOPTER_INCOMING);
			break;
		case StateId.HELICOPTER_INCOMING:
			if (blasted)
				SetState(StateId.BOOM);
			break;
		case StateId.BOOM:
			if (m_stepTime >= BOOM_TIME)
				SetState(StateId.COME_TO_ONESELF);
			break;
		case StateId.COME_TO_ONESELF:
			if (m_stepTime >= HINT_TIME)
				SetState(StateId.LOW_HEALTH);
			break;
		case StateId.LOW_HEALTH:
			// A medkit raises health to at least half at once.
			if (player.currentHealth >= 0.5f * Config.commonSettings.PlayerHealth)
				SetState(StateId.SWITCH_WEAPON);
			break;
		case StateId.SWITCH_WEAPON:
			if (player.currentWeaponID != m_stepStartValue)
				SetState(StateId.SECOND_KILLS);
			break;
		case StateId.START_SECOND_MISSION:
			if (m_stepTime >= HINT_TIME)
				SetState(StateId.CHECK_CUR_WEAPON);
			break;
		case StateId.CHECK_CUR_WEAPON:
			if (m_stepTime >= HINT_TIME)
				SetState(weapon.getCurrentParams().m_hasScope ? StateId.ZOOM : StateId.SWITCH_SCOPE);
			break;
		case StateId.SWITCH_SCOPE:
			if (weapon.getCurrentParams().m_hasScope && !player.isWeaponChanging())
				SetState(StateId.ZOOM);
			break;
		case StateId.ZOOM:
			if (weapon.IsScopeMode)
				SetState(StateId.SNIPERS_KILLS);
			break;
		case StateId.SNIPERS_KILLS:
			if (firstWavePassed)
				SetState(StateId.AIRSTRIKE_PRESS);
			break;
		case StateId.AIRSTRIKE_PRESS:
			if (GameStatistics.getValue("airstrikes_used") > m_stepStartValue)
			{
				ReleaseControls();
				HUD_TutorialHandler.Instance.ShowGesturesPopup();
			}
			break;
		case StateId.START_THIRD_MISSION:
			if (m_stepTime >= HINT_TIME)
				ReleaseControls();
			break;
		case StateId.GRENADE_LAUNCHED:
			if (engine.isMoving || !GrenadeHandler.HaveGrenades)
				ReleaseControls();
			break;
		}
		// SECOND_KILLS lasts until the mission ends.
	}
}
