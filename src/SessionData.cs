using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The play session: which scene the loading screen opens next, the mission being played, its
/// kill counters and result. Kept across scene loads. Winning or losing pays the mission's rewards,
/// as MissionRecap shows them, and a win moves the location's progress on.
/// </summary>
public class SessionData : MonoBehaviour
{
	/// <summary>
	/// Seconds each mission runs in the all-missions test before the next one loads.
	/// </summary>
	private const float MISSIONS_TEST_DELAY_SEC = 10f;

	private static SessionData m_instance;

	public static SessionData instance
	{
		get
		{
			if (m_instance == null)
			{
				GameObject holder = new GameObject("SessionData");
				DontDestroyOnLoad(holder);
				m_instance = holder.AddComponent<SessionData>();
			}
			return m_instance;
		}
	}

	// read by the loading scene
	public string SceneToLoad = "menu";
	public bool PauseAfterLoadingDone = false;
	public bool NeedServerConfigUpdate = false;

	private MissionData m_missionData;
	private bool m_isElite;
	private bool m_finished;
	private bool m_isWon;
	private string m_failReason = string.Empty;
	private float m_time;

	private int m_kill_human;
	private int m_kill_boss;
	private int m_kill_jeep;
	private int m_kill_heli;
	private int m_headshots_total;
	private int m_multikill;
	private int m_max_multikills;
	private float m_lastKillTime;

	private bool m_missionsTest;
	private Queue<MissionData> m_testMissions;

	#region getters
	public MissionData missionData { get { return m_missionData; } }
	public bool isWon { get { return m_isWon; } }
	public string failReason { get { return m_failReason; } }
	public float time { get { return m_time; } }
	public int kill_human { get { return m_kill_human; } }
	public int kill_boss { get { return m_kill_boss; } }
	public int kill_jeep { get { return m_kill_jeep; } }
	public int kill_heli { get { return m_kill_heli; } }
	public int headshots_total { get { return m_headshots_total; } }
	public int max_multikills { get { return m_max_multikills; } }
	public bool MissionsTestBehaviour { get { return m_missionsTest; } }
	#endregion

	/// <summary>
	/// Starts a mission: a fresh session, then the loading screen opens the location's scene and
	/// waits for a tap once it is loaded.
	/// </summary>
	public void RunLevel(MissionData mission, bool elite)
	{
		m_missionData = mission;
		m_isElite = elite;
		m_finished = false;
		m_isWon = false;
		m_failReason = string.Empty;
		m_time = 0;
		m_kill_human = m_kill_boss = m_kill_jeep = m_kill_heli = 0;
		m_headshots_total = m_multikill = m_max_multikills = 0;

		SceneToLoad = Config.instance.GetLocationDataForID(mission.location_id).level_to_load;
		PauseAfterLoadingDone = !m_missionsTest;
		Application.LoadLevel("loading_scene");
	}

	public void RestartLevel()
	{
		RunLevel(m_missionData, m_isElite);
	}

	/// <summary>
	/// Pays the mission reward plus the kill reward. A normal mission that is its location's
	/// current one (matched by id, as a config update while loading rebuilds the missions) moves the
	/// location on; an elite one is marked passed for the current chapter.
	/// </summary>
	public void OnWinLevel()
	{
		m_finished = true;
		m_isWon = true;
		m_failReason = string.Empty;
		if (m_missionData == null || m_missionsTest)
			return;

		SaveManager save = SaveManager.instance;
		save.ApplyReward(m_missionData.reward_per_mission + KillReward());
		if (m_isElite)
			save.SetEliteMissionPassed(save.currentChapter.number, m_missionData.location_id);
		else if (Config.instance.GetLocationDataForID(m_missionData.location_id).currentMission.id_string == m_missionData.id_string)
			save.IncreaseLocationCurrentMissionIndex(m_missionData.location_id);
		save.SetDirty();
	}

	/// <summary>
	/// A lost mission still pays for its kills.
	/// </summary>
	public void OnFailLevel(string reason)
	{
		m_finished = true;
		m_isWon = false;
		m_failReason = reason;
		if (m_missionData == null || m_missionsTest)
			return;

		SaveManager.instance.ApplyReward(KillReward());
	}

	private RewardData KillReward()
	{
		return m_missionData.reward_kill_ai * m_kill_human + m_missionData.reward_kill_boss * m_kill_boss
			+ m_missionData.reward_kill_vehicle * m_kill_jeep + m_missionData.reward_kill_heli * m_kill_heli;
	}

	/// <summary>
	/// Counts kills and headshots until the mission ends, so the recap matches what was paid.
	/// </summary>
	public void ProcessGameEvent(GameplayManager.GameEvent gameEvent)
	{
		if (m_finished)
			return;

		switch (gameEvent)
		{
			case GameplayManager.GameEvent.EnemyHumanKilled:
				m_kill_human++;
				CountMultikill();
				break;
			case GameplayManager.GameEvent.BossKilled:
				m_kill_boss++;
				CountMultikill();
				break;
			case GameplayManager.GameEvent.VehicleKilled:
				m_kill_jeep++;
				CountMultikill();
				break;
			case GameplayManager.GameEvent.HelicopterKilled:
				m_kill_heli++;
				CountMultikill();
				break;
			case GameplayManager.GameEvent.Headshot:
				m_headshots_total++;
				break;
		}
	}

	/// <summary>
	/// Kills each within multikill_time_per_kill seconds of the last form a series; a series counts
	/// from multikill_starts_from kills.
	/// </summary>
	private void CountMultikill()
	{
		ReputationBonusData bonus = Config.instance.reputationBonus;
		if (m_multikill > 0 && m_time - m_lastKillTime <= bonus.multikill_time_per_kill)
			m_multikill++;
		else
			m_multikill = 1;
		m_lastKillTime = m_time;

		if (m_multikill >= bonus.multikill_starts_from && m_multikill > m_max_multikills)
			m_max_multikills = m_multikill;
	}

	/// <summary>
	/// Mission time; GameplayManager adds each frame's time while playing.
	/// </summary>
	public void UpdateTime(float deltaTime)
	{
		m_time += deltaTime;
	}

	#region missions test
	/// <summary>
	/// Plays every mission in turn, without pausing after loading and without touching the save,
	/// then returns to the test scene.
	/// </summary>
	public void BeginMissionsTest(List<MissionData> missions)
	{
		m_testMissions = new Queue<MissionData>(missions);
		m_missionsTest = true;
		TestNextMission();
	}

	public void TestNextMissionDelayed()
	{
		Invoke("TestNextMission", MISSIONS_TEST_DELAY_SEC);
	}

	private void TestNextMission()
	{
		if (m_testMissions.Count == 0)
		{
			m_missionsTest = false;
			m_missionData = null;
			Application.LoadLevel("main_test_scene");
			return;
		}

		RunLevel(m_testMissions.Dequeue(), false);
	}
	#endregion
}
