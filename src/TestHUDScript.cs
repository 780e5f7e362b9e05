using UnityEngine;

public class TestHUDScript : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
        // Loads the HUD scene on top of the current one without unloading it.
        Application.LoadLevelAdditive("hud_scene");
	}
	
	// Update is called once per frame
	void Update ()
    {

	}
}
