/*
 * Measures each frame's duration from the real-time clock, so it keeps running when Time.timeScale
 * slows or pauses the game; the values are static and shared by every instance.
 */
using UnityEngine;

public class Realtime : MonoBehaviour {
	private static float m_prevUpdateTime;
	private static float m_deltaTime;
	
	public static float deltaTime 	{ get { return m_deltaTime; } }
	public static float time 		{ get { return Time.realtimeSinceStartup; } }
	
	public void Reset() {
		m_prevUpdateTime = Time.realtimeSinceStartup;
	}
	
	void Awake () {
		Reset();
	}
	
	// Update is called once per frame
	void Update () {
		m_deltaTime = Time.realtimeSinceStartup - m_prevUpdateTime;
		
		Reset();
	}
}
