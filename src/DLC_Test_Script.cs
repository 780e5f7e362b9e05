/*
 * Debug screen that starts the DLC manager if it is not yet initialized and draws its debug GUI in
 * a full-screen scroll view, with a button back to the main test scene.
 */
using UnityEngine;
#pragma warning disable 168

public class DLC_Test_Script : MonoBehaviour {
	Vector2 scrollpos;
	
	void Start () {
		Debug.Log ("DLC_Test_Script.Start");
		Const.InitDlcIfNeeded ();
		scrollpos = new Vector2 (0, 0);
		Debug.Log ("DLC_Test_Script.Finished");
	}
	
	void OnGUI () {
		scrollpos = GUILayout.BeginScrollView (scrollpos, GUILayout.Width (Camera.main.pixelWidth), GUILayout.Height (Camera.main.pixelHeight));
		
		if (GUILayout.Button ("CLOSE")) {
			Application.LoadLevel ("main_test_scene");
		}
		DLC_Manager.instance.DrawDebugGUI ();
		
		GUILayout.EndScrollView ();
	}
}
