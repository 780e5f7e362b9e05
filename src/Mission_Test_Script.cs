/*
 * Debug screen that lists the missions of every location found in map slots 0 to 99, with one
 * button per mission that starts it through the session.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class Mission_Test_Script : MonoBehaviour {

	private List<LocationData> m_locations;
	private Vector2 m_scrollpos;
	private MissionData			m_scheduleRunMission;


	// Use this for initialization
	void Start () {

		m_locations = new List<LocationData>();
		// A slot with no location returns null and is skipped.
		for (int i=0; i<100;i++)
		{
			var location = Config.instance.GetLocationDataForMapSlot(i);

			if (location != null) m_locations.Add(location);
		}
	
	}
	
	void Update()
	{
		// A click only records the mission, and the run happens here in Update. OnGUI can run
		// several times per frame, and clearing the field makes each click start the level once.
		if (m_scheduleRunMission != null) SessionData.instance.RunLevel(m_scheduleRunMission, false);
		m_scheduleRunMission = null;
	}

	void OnGUI()
	{
		if (GUILayout.Button("CLOSE"))
		{
			Application.LoadLevel("main_test_scene");
		}

		m_scrollpos = GUILayout.BeginScrollView(m_scrollpos, GUILayout.Width(Camera.main.pixelWidth), GUILayout.Height(Camera.main.pixelHeight-50));
		foreach(var loc in m_locations)
		{
			GUILayout.Label(""+loc.map_slot_index + " id:" + loc.location_id + " - " + loc.title+" ("+loc.level_to_load+")");
			
			MissionData curr = loc.currentMission;
			List<MissionData> missions = loc.missions;

			int i=0;
			foreach(var data in missions)
			{
				// Each line starts with the mission's index within its location, then optional
				// CURRENT and BOSS markers.
				StringBuilder sb = new StringBuilder(i+": ");
				if (data == curr) sb.Append("CURRENT> ");
				if (data.isBossMission) sb.Append("BOSS!> ");
				sb.Append(data.title);
				sb.Append(" - chapter "+data.chapter_index);
				sb.Append(" - time limit ("+data.TimeLimitValue+") =" + data.TimeLimitType);
				sb.Append(" - "+ data.waves.Length+ " waves");




				if (GUILayout.Button("\n"+sb.ToString()+"\n"))
				{
					m_scheduleRunMission = data;
				}
				++i;
			}

		}
		GUILayout.EndScrollView();
	}
}
