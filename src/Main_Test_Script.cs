/*
 * Main debug menu. It shows a build tag read from a file near the DLC storage path, and offers
 * buttons to open the other test scenes, add soft and hard currency, clear the save, skip missions
 * up to the current chapter, unlock all weapons and force an exception. Buttons that alter saved
 * progress restart the game through Intro.StartGame.
 */
using System.IO;
using UnityEngine;
#pragma warning disable 168

public class Main_Test_Script : MonoBehaviour {
	/// <summary>
	/// These switches are static so other scenes can read them; this menu sets only
	/// dbg_unlock_all_weapons, through the toggle below.
	/// </summary>
	public static bool dbg_run_menu_tutorial = false;
	public static bool dbg_unlock_all_weapons = false;
	
	string m_build_tag = null;
	Vector2 m_scrollpos = new Vector2 (0, 0);
	
	void Start () {
	}
	
	void Update () {
 		// Reset to unknown first, so an empty file or an IOException leaves that text on screen;
 		// the file is read again on every frame.
 		m_build_tag = "unknown";
		try {
			// The path is the one DLC_Manager builds for an empty package name with
			// ../build_tag.txt appended, so the file is looked up relative to that location.
			string text = File.ReadAllText (DLC_Manager.ConstructDefaultFilenameforPackage (string.Empty) + "../build_tag.txt");
			if (text.Length > 0)
				m_build_tag = text;
		} catch (IOException) {
		}
	}

	void OnGUI () {
		m_scrollpos = GUILayout.BeginScrollView (m_scrollpos, GUILayout.Width (Camera.main.pixelWidth), GUILayout.Height (Camera.main.pixelHeight - 50));
		
		GUILayout.Label ("build tag: " + m_build_tag);
		GUILayout.Space (20);
		if (GUILayout.Button("\nCLOSE\n")) {
			Intro.StartGame ();
		}
		GUILayout.Space (20);
		if (GUILayout.Button("\nALL MISSIONS\n")) {
			Application.LoadLevel("mission_test_scene");
		}
		GUILayout.Space (20);
		if (GUILayout.Button("\nTEST ALL MISSIONS\n")) {
			Application.LoadLevel("missions_test_scene");
		}
		GUILayout.Space (20);
		if (GUILayout.Button("\nWEAPONS\n")) {
			Application.LoadLevel("weapons_test_scene");
		}
		GUILayout.BeginHorizontal ();
		GUILayout.Label ("SC: " + SaveManager.instance.softCurrency);
		if(GUILayout.Button("\nAdd 10000")) {
			// The setter stores the new total in the save document and schedules a delayed save.
			SaveManager.instance.softCurrency += 10000;
		}
		GUILayout.EndHorizontal ();
		GUILayout.BeginHorizontal ();
		GUILayout.Label ("HC: " + SaveManager.instance.hardCurrency);
		if(GUILayout.Button("\nAdd 1000")) {
			SaveManager.instance.hardCurrency += 1000;
		}
		GUILayout.EndHorizontal ();
		GUILayout.Space (20);
		if (GUILayout.Button("\nDLC STATUS\n")) {
			Application.LoadLevel("dlc_test_scene");
		}
		GUILayout.Space (20);
		if (GUILayout.Button("\nIAP TEST\n")) {
			Application.LoadLevel("iap_test_scene");
		}
		GUILayout.Space (20);
		if (GUILayout.Button("\nClear save\n")) {
			// Reset deletes the save file and writes a fresh default one before the game restarts.
			SaveManager.instance.Reset();
			Intro.StartGame();
		}
		GUILayout.Space (20);
		if (GUILayout.Button("\nNext Chapter")) {
			// Only mission indices move and the chapter number is left as it is, so every pass
			// compares missions against the same cur_ch.
			int cur_ch = SaveManager.instance.currentChapter.number;
			foreach (LocationData loc_dat in Config.instance.allLocationData)
			{
				// The location's last mission stays current: the index goes no further.
				while (loc_dat.currentMission.chapter_index <= cur_ch
				       && SaveManager.instance.GetLocationCurrentMissionIndex(loc_dat.location_id) < loc_dat.missions.Count - 1)
				{
					SaveManager.instance.IncreaseLocationCurrentMissionIndex(loc_dat.location_id);
				}
			}
			Intro.StartGame();
		}
		GUILayout.Space (20);
		dbg_unlock_all_weapons = GUILayout.Toggle (dbg_unlock_all_weapons, "UNLOCK ALL WEAPONS");
		GUILayout.Space (20);
		if (GUILayout.Button ("\nCrash\n")) {
			bool[] arr = new bool[1];
			for (int i = 0; i < 10; ++i)
				arr[i] = true;
		}

		GUILayout.EndScrollView ();
	}
}
