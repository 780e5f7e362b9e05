/*
 * Drives a test scene that loads content on demand so the objects in memory can be inspected.
 * Start creates the game singletons, unloads unused assets and logs every loaded object along with
 * counts for a few asset types. OnGUI offers buttons that spawn weapons and enemy models, reload
 * the scene to discard them, and send a PlayHaven request through GlobalManager.
 */
using UnityEngine;

public class TestEmptySceneScript : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        /// Создаём синглтоны

        Config config = Config.instance;
        TextManager text = TextManager.instance;
        SaveManager save = SaveManager.instance;
        SessionData session = SessionData.instance;
        MissionData missionData = session.missionData;
        // GlobalManager comes last. Its getter builds a persistent object that also starts the
        // plugins, and it survives the UNLOAD ALL reload.
        GlobalManager globalManager = GlobalManager.instance;

        Resources.UnloadUnusedAssets();

        // Все ресурсы в сцене
        Debug.Log("All " + Resources.FindObjectsOfTypeAll(typeof(Object)).Length);
        // FindObjectsOfTypeAll also returns assets and objects that are not in the scene
        // hierarchy, so this lists everything loaded, not only scene objects.
        foreach(Object obj in Resources.FindObjectsOfTypeAll(typeof(Object)))
        {
            Debug.Log(obj.name);
        }

        // Выводим информацию о своих ресурсах в сцене
        Debug.Log("Textures " + Resources.FindObjectsOfTypeAll(typeof(Texture)).Length);
        Debug.Log("AudioClips " + Resources.FindObjectsOfTypeAll(typeof(AudioClip)).Length);
        Debug.Log("Meshes " + Resources.FindObjectsOfTypeAll(typeof(Mesh)).Length);
        Debug.Log("Materials " + Resources.FindObjectsOfTypeAll(typeof(Material)).Length);
        Debug.Log("GameObjects " + Resources.FindObjectsOfTypeAll(typeof(GameObject)).Length);

        // The GameObject listing includes inactive objects and loaded prefabs as well as scene
        // instances.
        foreach (Object obj in Resources.FindObjectsOfTypeAll(typeof(GameObject)))
        {
            Debug.Log(obj.name);
        }

    }
	
	// Update is called once per frame
	void Update ()
    {
	}

    /// <summary>
    /// OnGUI can run several times per frame, but GUILayout.Button returns true only for the click
    /// event, so each press runs its block once.
    /// </summary>
    void OnGUI()
    {
        /////////////////////////////////////////////////////////////////////////
        /// Загружаем оружие

        if(GUILayout.Button("\nLOAD WEAPONS\n"))
        {
            Debug.Log("LOAD WEAPONS");
            // Each call builds a weapon object from the given name. The returned references are
            // not kept, so the weapons remain only as scene objects.
            GameObject AK47 = WeaponsHelper.createWeaponObject("weapon_assault_rifle_01");
            GameObject M16 = WeaponsHelper.createWeaponObject("weapon_assault_rifle_02");
            GameObject SIGMCX = WeaponsHelper.createWeaponObject("weapon_assault_rifle_03");
            GameObject G36 = WeaponsHelper.createWeaponObject("weapon_assault_rifle_04");

            GameObject M82 = WeaponsHelper.createWeaponObject("weapon_sniper_rifle_01");
            GameObject AX50 = WeaponsHelper.createWeaponObject("weapon_sniper_rifle_05");

            GameObject SinkingJohn = WeaponsHelper.createWeaponObject("weapon_grenade_launcher_02");
            GameObject M79 = WeaponsHelper.createWeaponObject("weapon_grenade_launcher_04");

            GameObject AA12 = WeaponsHelper.createWeaponObject("weapon_shotgun_03");
        }

        /////////////////////////////////////////////////////////////////////////
        /// Загружаем персонажей

        GUILayout.Space(40);
        if (GUILayout.Button("\nLOAD REBELS\n"))
        {
            Debug.Log("LOAD REBELS");

            // Бойец 1   
            EnemyTypeDataHuman rebel1_1 = Resources.Load("Enemy/Type/rebel1_1", typeof(EnemyTypeData)) as EnemyTypeDataHuman;
            GameObject rebelObj1 = new GameObject("rebel1");  
            EnemyModelHuman rebel1 = rebelObj1.AddComponent<EnemyModelHuman>();
            // The model data is assigned before Instantiate, which builds the model with the
            // threat status stored in the loaded type asset rather than a fixed one.
            rebel1.m_modelData = rebel1_1.m_model;
            rebel1.Instantiate(rebel1_1.m_threatStatus);


            // Бойец 2
            EnemyTypeDataHuman rebel1_2 = Resources.Load("Enemy/Type/rebel1_2", typeof(EnemyTypeData)) as EnemyTypeDataHuman;
            GameObject rebelObj2 = new GameObject("rebel1");
            EnemyModelHuman rebel2 = rebelObj2.AddComponent<EnemyModelHuman>();
            rebel2.m_modelData = rebel1_2.m_model;
            rebel2.Instantiate(rebel1_2.m_threatStatus);


            // Бойец 3
            EnemyTypeDataHuman rebel1_3 = Resources.Load("Enemy/Type/rebel1_3", typeof(EnemyTypeData)) as EnemyTypeDataHuman;
            GameObject rebelObj3 = new GameObject("rebel1");
            EnemyModelHuman rebel3 = rebelObj3.AddComponent<EnemyModelHuman>();
            rebel3.m_modelData = rebel1_3.m_model;
            rebel3.Instantiate(rebel1_3.m_threatStatus);


            // Ракета
            EnemyTypeDataHuman rocket = Resources.Load("Enemy/Type/rocketeer_1", typeof(EnemyTypeData)) as EnemyTypeDataHuman;
            GameObject rocketObj = new GameObject("rebel1");
            EnemyModelHuman rocketeer = rocketObj.AddComponent<EnemyModelHuman>();
            rocketeer.m_modelData = rocket.m_model;
            rocketeer.Instantiate(rocket.m_threatStatus);
        }

        /////////////////////////////////////////////////////////////////////////
        /// Выгружаем объекты

        GUILayout.Space(40);
        if (GUILayout.Button("\nUNLOAD ALL\n"))
        {
            // Reloading the scene by name destroys the spawned weapons and enemies. Objects marked
            // DontDestroyOnLoad, such as the GlobalManager, survive.
            Application.LoadLevel("test_empty_scene");
        }

        /////////////////////////////////////////////////////////////////////////
        /// Test Play Haven

        GUILayout.Space(40);
        if (GUILayout.Button("\nPLAYHAVEN\n"))
        {
            // Only one PlayHaven request is allowed at a time; while one is still outstanding,
            // further presses only log a message.
            GlobalManager.instance.SendPlayHavenContentRequest("game_launch", true);
        }
    }
}
