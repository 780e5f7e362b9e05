/*
 * On start, gathers the missions of every configured location and hands them to the session's
 * missions test.
 */
using UnityEngine;
using System.Collections.Generic;

public class Missions_Test_Script : MonoBehaviour {
	

	// Use this for initialization
	void Start () {
		var missions = new List<MissionData>();
		foreach(var location in Config.instance.allLocationData)
		{
			missions.AddRange(location.missions);
		}

		SessionData.instance.BeginMissionsTest(missions);
	}

}
