/*
 * Debug list of every configured weapon. Pressing one stores its ID in Weapon_Test_script's static
 * field and opens the single-weapon scene that reads it.
 */
using UnityEngine;

public class Weapons_Test_Script : MonoBehaviour {


	private Vector2 m_scrollpos;
	void OnGUI()
	{
		if (GUILayout.Button("\nCLOSE\n"))
		{
			Application.LoadLevel("main_test_scene");
		}

		m_scrollpos = GUILayout.BeginScrollView(m_scrollpos, GUILayout.Width(Camera.main.pixelWidth), GUILayout.Height(Camera.main.pixelHeight-50));
		foreach(var weapon in Config.weaponsCollection.Items)
		{
			if (GUILayout.Button("\n"+weapon.ID+"\n"))
			{
				Weapon_Test_script.WeaponID = weapon.ID;
				Application.LoadLevel("weapon_test_scene");
			}
		}

		GUILayout.EndScrollView();
	}
}
