// The scenes that the game loads by name, built in code with the objects and children their scripts look up.
using UnityEngine;

static partial class Scenes
{
	/// <summary>
	/// The builders are passed uncalled, keyed by the scene names the game loads.
	/// </summary>
	public static void Register()
	{
		EngineHost.RegisterScene("Intro", Intro);
		EngineHost.RegisterScene("loading_scene", Loading);
		EngineHost.RegisterScene("menu", Menu);
		RegisterMissionScenes();
		RegisterTestScenes();

		EngineHost.RegisterResource("Configuration", ScriptableObject.CreateInstance<Configuration>());
		// Each name adds two textures, e.g. win gives LoadingScreens/win and
		// LoadingScreens/win_5x3; the five names are the same ones the Loading builder gives its
		// SceneLoader.
		foreach (string screen in new[] { "loading", "win", "lose", "tutorial", "logo" })
		{
			EngineHost.RegisterResource("LoadingScreens/" + screen, Make.Texture(screen));
			EngineHost.RegisterResource("LoadingScreens/" + screen + "_5x3", Make.Texture(screen + "_5x3"));
		}
	}

	static void Intro()
	{
		GameObject intro = Make.Obj("Intro");
		Make.Camera(intro, true);
		intro.AddComponent<Intro>();
	}

	static void Loading()
	{
		GameObject root = Make.Obj("LoadingScreen");
		Make.Camera(root, true);
		root.AddComponent<PixelPerfectCamera>();
		Transform t = root.transform;
		Make.Anim(Make.Text(t, "loading_value", true).gameObject, "animBlinkingText", 0.8f);
		Make.Text(t, "hint", true);
		Make.Sprite<SimpleSprite>(t, "background");
		Make.Text(t, "loadingMissionRecap/recap_reason", true);
		Make.Text(t, "loadingMissionRecap/base/title");
		Make.Text(t, "loadingMissionRecap/recap_left", true);
		Make.Text(t, "loadingMissionRecap/recap_right", true);
		// The loader starts first: it decides whether the recap shows.
		SceneLoader loader = root.AddComponent<SceneLoader>();
		Make.Add<LoadingMissionRecap>(t, "loadingMissionRecap");
		// Each list holds a single name whose textures Register adds under LoadingScreens/.
		loader.loading_screens = new[] { "loading" };
		loader.win_loading_screens = new[] { "win" };
		loader.lose_loading_screens = new[] { "lose" };
		loader.tutorial_loading_screens = new[] { "tutorial" };
		loader.logo_loading_screens = new[] { "logo" };
	}

	static void Menu()
	{
		Make.Obj("Realtime").AddComponent<Realtime>();
		GameObject mapCamera = Make.Obj("MapCamera");
		Make.Camera(mapCamera, false);
		mapCamera.AddComponent<PixelPerfectCamera>();
		GameObject map = Make.Add<Renderer>(mapCamera.transform, "map_background").gameObject;

		GameObject music = Make.Obj("MusicController");
		music.AddComponent<MusicController>().m_sources = Make.Sounds("menu_music", 1);

		GameObject sounds = Make.Obj("MenuSounds");
		sounds.AddComponent<AudioSource>();
		MenuSounds menuSounds = sounds.AddComponent<MenuSounds>();
		// Fills every public field typed exactly AudioClip with a sound named after that field, so
		// a new such field in MenuSounds is picked up with no change here; array-typed and private
		// fields are left alone.
		foreach (System.Reflection.FieldInfo field in typeof(MenuSounds).GetFields())
		{
			if (field.FieldType == typeof(AudioClip))
			{
				field.SetValue(menuSounds, Make.Sound(field.Name));
			}
		}
		menuSounds.IntroVoiceovers = Make.Sounds("intro_voiceover", 8);

		Make.Obj("DLC_ForcedUpgrade").AddComponent<DLC_ForcedUpgrade>();

		GameObject menuObject = Make.Obj("Menu");
		Make.Camera(menuObject, true);
		Menu menu = menuObject.AddComponent<Menu>();
		// Both names are the same resource, so the menu loads editor_menu whichever of the two it
		// uses.
		menu.EditorMenuResourceName = "editor_menu";
		menu.DeviceMenuResourceName = "editor_menu";
		// The menu gets the map background made under MapCamera above, so the MapCamera objects
		// must exist before this line runs.
		menu.m_mapBackgroundTr = map.transform;
	}
}
