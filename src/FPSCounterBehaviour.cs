/*
 * Development-only overlay that counts frames over updateInterval real seconds and shows the rate
 * and current memory bytes. During gameplay it also shows the mission id and wave progress. Start
 * hides the object outside development builds, Update takes the samples, and OnGUI draws the
 * latest one.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class FPSCounterBehaviour : MonoBehaviour
{
	private float m_lastFPSTime;
	private int m_frameCount;
	private int m_fps;
	private int m_curMemory;
	public float updateInterval = 0.5f;
	public bool showMemory = true;

	void Start()
	{
		m_lastFPSTime = Time.realtimeSinceStartup;
		m_frameCount = 0;
		m_fps = 0;
		// Overwrites any inspector value, so memory is shown unless changed after Start.
		showMemory = true;
		m_curMemory = 0;
		if (!Configuration.Instance.IS_DEVELOPMENT_BUILD)
		{
			gameObject.active = false;
		}
	}

	void Update()
	{
		m_frameCount++;
		float time = Time.realtimeSinceStartup;
		if ( time > m_lastFPSTime + updateInterval)
		{
			// Uses real time, so timeScale has no effect; e.g. 31 frames over 0.52 s gives 59.6,
			// truncated to 59.
			m_fps = (int)(m_frameCount / (time - m_lastFPSTime));
			m_lastFPSTime = time;
			m_frameCount = 0;
			m_curMemory = NativeUtils.GetCurrentMemoryBytes();
		}
	}

	void OnGUI() 
	{
		Color cur = GUI.contentColor;
		if (QualitySetter.AndroidHighEnd)
		{
			GUI.contentColor = Color.green;
		}
		else
		{
			GUI.contentColor = Color.red;
		}
		// m_fps is an integer, so this format prints two zero decimals, e.g. "59.00".
		string label = m_fps.ToString("f2");
		if (showMemory)
		{
			label += " " + m_curMemory;
		}
		GUILayout.Label("" + label);
		GUI.contentColor = cur;
		
		if (GameplayManager.m_Instance != null)
		{
			var manager = EnemiesManager.Instance;
			string id = "unknown";
			if (SessionData.instance.missionData != null)
			{
				id = SessionData.instance.missionData.id_string;
			}
			// Wave numbers are zero-based, hence the +1; e.g. CurrentWaveNumber 2 and
			// LastWaveNumber 4 show "wave 3 of 5".
			GUILayout.Label("             " + id + ": " + manager.CurrentWaveName + " (wave " + (manager.CurrentWaveNumber + 1) + " of " + (manager.LastWaveNumber + 1) + ")");
		}
	}
}
