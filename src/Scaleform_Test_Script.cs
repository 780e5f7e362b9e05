/*
 * Routes commands from the attached movie component to OnScaleformCommand. The debug_menu command
 * returns to the main test scene, and every command is logged.
 */
using UnityEngine;

[RequireComponent(typeof(ScaleformMovie))]
public class Scaleform_Test_Script : MonoBehaviour {
	
	private ScaleformMovie m_movie;
	private object m_scaleformResult;

	// Use this for initialization
	void Awake () {
		m_movie = GetComponent<ScaleformMovie>();
		m_movie.CallbackDelegate = new ScaleformAPI.CallBack(OnScaleformCommand);

		
	}

	private void OnScaleformCommand(string command, string args) {

		Debug.Log("OnScaleformCommand "+command+" "+args);

		switch(command) {
			case "debug_menu":
				Application.LoadLevel("main_test_scene");
				break;
		}


	}


}
