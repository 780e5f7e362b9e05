// The start: does Unity's part (paths, scenes, assets, frames) and plays the player's input, read as lines
// from a script file or stdin: wait SECONDS, flash COMMAND ARGS..., press NAME, release NAME, drag DX DY,
// click LABEL (an OnGUI button; with no label, a tap on the screen), key NAME (e.g. Escape, the back button),
// pause, resume (the app to the background and back), quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

static class Program
{
	public const float FRAME = 1f / 30f;

	[DllImport("scaleformplugin")]
	static extern int scaleformQueueMessage(uint movieID, string command, string args);

	static int Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		string work = Path.GetFullPath(Environment.GetEnvironmentVariable("HOST_WORK") ?? "run");
		// The game runs in the work folder: a content folder named relative to where the host starts is made whole.
		string content = Environment.GetEnvironmentVariable("CONTENT_ROOT");
		Environment.SetEnvironmentVariable("CONTENT_ROOT", content != null ? Path.GetFullPath(content) : null);
		Directory.CreateDirectory(work);
		TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
		SpriteText.TextChanged = text => Console.WriteLine("[hud] " + text.name + ": " + text.Text + (text.IsHidden() ? ", hidden" : string.Empty));
		UIProgressBar.Changed = bar => Console.WriteLine("[bar] " + bar.transform.parent.name + "/" + bar.name + ": " + Mathf.RoundToInt(bar.Value * 100) + "%" + (bar.IsHidden() ? ", hidden" : string.Empty));
		UIStateToggleBtn.StateChanged = toggle => Console.WriteLine("[toggle] " + toggle.name + ": state " + toggle.state);
		Start(work);
		string line;
		while ((line = input.ReadLine()) != null && !EngineHost.QuitRequested)
		{
			if (!Play(line.Trim()))
			{
				break;
			}
		}
		return 0;
	}

	// Sets the paths, registers the scenes and assets and loads the first scene, as the player does at launch.
	public static void Start(string persistentDataPath)
	{
		Setup(persistentDataPath);
		// As the editor plays the scene it has open: Intro unless HOST_SCENE names another, whose builder may read the
		// settings that Intro would have parsed (Awake is held back while a scene builds).
		string scene = Environment.GetEnvironmentVariable("HOST_SCENE");
		if (scene != null)
		{
			_ = Config.instance;
		}
		EngineHost.LoadScene(scene ?? "Intro");
		Wait(FRAME);
	}

	public static void Setup(string persistentDataPath)
	{
		// The data folder is the run's own copy of the build's Assets: the DLC cache and the upgrade lock written beside it stay in the run.
		string assets = Path.Combine(persistentDataPath, "Assets");
		Copy(Path.Combine(AppContext.BaseDirectory, "Assets"), assets);
		// As in the editor, the save file and the menu's movie are read relative to the working folder.
		Directory.SetCurrentDirectory(persistentDataPath);
		Directory.CreateDirectory("StreamingAssets");
		File.AppendAllText("StreamingAssets/editor_menu.bytes", string.Empty);
		// The device's documents folder, where the development log goes.
		Environment.SetEnvironmentVariable("HOME", persistentDataPath);
		Directory.CreateDirectory("Documents");
		EngineHost.SetPaths(assets, persistentDataPath);
		Scenes.Register();
	}

	// Copies a folder's files, with their subfolders, into another.
	public static void Copy(string from, string to)
	{
		foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
		{
			string dest = Path.Combine(to, Path.GetRelativePath(from, file));
			Directory.CreateDirectory(Path.GetDirectoryName(dest));
			File.Copy(file, dest, true);
		}
	}

	public static void Wait(float seconds)
	{
		for (float t = 0; t < seconds - 0.0001f; t += FRAME)
		{
			EngineHost.Step(FRAME);
			Fates();
		}
	}

	// What the player sees of the enemies, so that a script can aim: the parts a shot can hit of each living enemy
	// (a jeep's driver and gunner apart) and of each standing cover, in front of the main camera and on the screen,
	// at their offsets in px from the crosshair in the screen's centre (x right, y up); printed when the set changes.
	static string sight = string.Empty;
	static int enemies;
	static readonly Dictionary<EnemyInstance, string> names = new Dictionary<EnemyInstance, string>();
	static readonly Dictionary<object, string> alive = new Dictionary<object, string>();

	static void Sight()
	{
		Camera camera = Camera.main;
		if (EnemiesManager.Instance == null || camera == null)
		{
			return;
		}
		Dictionary<object, string[]> seen = new Dictionary<object, string[]>();
		foreach (EnemyInstance enemy in EnemiesManager.Instance.ActiveEnemies.FindAll(e => !e.IsDead()))
		{
			if (!names.ContainsKey(enemy))
			{
				names[enemy] = "#" + ++enemies + " " + enemy.GetEnemyType().name;
			}
			foreach (EnemyTargetBehaviour part in enemy.GetComponentsInChildren<EnemyTargetBehaviour>())
			{
				float health = part.enemyBase.GetHealthPercentage();
				if (health > 0f && part.collider != null)
				{
					Component life = (Component)part.enemyBase;
					alive[life] = names[enemy] + (life.gameObject != enemy.gameObject ? " " + life.name : string.Empty);
					string label = part.collider is BoxCollider ? part.name : part.bodyPart.ToString().ToLower();
					Seen(seen, life, camera, part.collider.bounds.center, label, ", health " + Mathf.RoundToInt(health * 100f) + "%");
				}
			}
		}
		foreach (EnemyCover cover in UnityEngine.Object.FindObjectsOfType(typeof(EnemyCover)))
		{
			if (!cover.Exploded)
			{
				if (!alive.ContainsKey(cover))
				{
					alive[cover] = "#" + ++enemies + " " + cover.name.Replace("(Clone)", string.Empty);
				}
				Seen(seen, cover, camera, cover.GetComponentInChildren<Explosive>().collider.bounds.center, "cover", string.Empty);
			}
		}
		string lines = string.Empty;
		foreach (KeyValuePair<object, string[]> one in seen)
		{
			lines += "[screen] " + alive[one.Key] + ": " + one.Value[0] + " px from the crosshair, " + one.Value[1] + "\n";
		}
		if (lines != sight)
		{
			Console.Write(lines.Length > 0 ? lines : "[screen] no enemy in sight\n");
			sight = lines;
		}
	}

	static void Seen(Dictionary<object, string[]> seen, object life, Camera camera, Vector3 at, string label, string health)
	{
		Vector3 p = camera.WorldToScreenPoint(at);
		if (p.z > 0f && p.x >= 0f && p.y >= 0f && p.x <= Screen.width && p.y <= Screen.height)
		{
			string offset = label + " " + Mathf.RoundToInt(p.x - Screen.width / 2f) + "," + Mathf.RoundToInt(p.y - Screen.height / 2f);
			seen[life] = seen.TryGetValue(life, out string[] parts) ? new[] { parts[0] + ", " + offset, parts[1] } : new[] { offset, Mathf.RoundToInt(p.z) + " m" + health };
		}
	}

	// Each enemy (or part with a life of its own, as a jeep's driver) and each cover shown: its end as it happens.
	static void Fates()
	{
		foreach (KeyValuePair<object, string> one in new List<KeyValuePair<object, string>>(alive))
		{
			bool gone = (UnityEngine.Object)one.Key == null;
			bool dead = one.Key is EnemyCover cover ? cover.Exploded : ((IEnemyTarget)one.Key).GetHealthPercentage() <= 0f;
			if (gone || dead)
			{
				bool man = one.Key is EnemyBehaviourHuman || one.Key is DriverBehaviour || one.Key is CarShooterBehaviour;
				Console.Write(!dead ? string.Empty : "[fate] " + one.Value + (one.Key is EnemyCover ? " blown\n" : man ? " killed\n" : " destroyed\n"));
				alive.Remove(one.Key);
			}
		}
		foreach (EnemyInstance enemy in new List<EnemyInstance>(names.Keys))
		{
			if (enemy == null || enemy.IsDead() || !EnemiesManager.Instance.ActiveEnemies.Contains(enemy))
			{
				names.Remove(enemy);
			}
		}
	}

	// One line of player input; false on quit.
	public static bool Play(string line)
	{
		if (line.Length == 0 || line.StartsWith("#"))
		{
			return true;
		}
		Console.WriteLine("> " + line);
		string[] words = line.Split(' ', 2);
		string rest = words.Length > 1 ? words[1] : string.Empty;
		switch (words[0])
		{
			case "wait":
				Wait(float.Parse(rest));
				Sight();
				return true;
			case "flash":
				string[] message = rest.Split(' ', 2);
				scaleformQueueMessage(MovieID(), message[0], message.Length > 1 ? message[1] : string.Empty);
				break;
			case "press":
				Pointer(rest, POINTER_INFO.INPUT_EVENT.PRESS);
				break;
			case "release":
				// A finger lifted over the control it pressed is a tap.
				Pointer(rest, POINTER_INFO.INPUT_EVENT.TAP);
				break;
			case "drag":
				string[] delta = rest.Split(' ');
				Drag(float.Parse(delta[0]), float.Parse(delta[1]));
				// The view glides on after the finger lifts (the recognizer halves its offset each frame): let it settle.
				Wait(8 * FRAME);
				Sight();
				return true;
			case "click":
				if (rest.Length == 0)
				{
					// A tap on the screen.
					Vector3 center = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
					EngineHost.SetMouse(center, true);
					EngineHost.Step(FRAME);
					EngineHost.SetMouse(center, false);
				}
				EngineHost.ClickedLabel = rest;
				break;
			case "key":
				EngineHost.PressKey(Enum.Parse<KeyCode>(rest, true));
				break;
			case "pause":
			case "resume":
				// The app goes to the background and back, as the device tells every script.
				EngineHost.Broadcast("OnApplicationPause", words[0] == "pause");
				break;
			case "quit":
				// As the device quits: the game hears it (OnApplicationQuit).
				Application.Quit();
				return false;
			default:
				Console.WriteLine("? unknown command: " + words[0]);
				return true;
		}
		EngineHost.Step(FRAME);
		return true;
	}

	static uint MovieID()
	{
		ScaleformMovie movie = (ScaleformMovie)UnityEngine.Object.FindObjectOfType(typeof(ScaleformMovie));
		if (movie == null)
		{
			Console.WriteLine("? no Flash movie is showing");
			return 0;
		}
		return (uint)typeof(ScaleformMovie).GetField("movieID", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(movie);
	}

	static void Pointer(string name, POINTER_INFO.INPUT_EVENT evt)
	{
		GameObject go = GameObject.Find(name);
		AutoSpriteControlBase control = go != null ? go.GetComponent<AutoSpriteControlBase>() : null;
		if (control == null)
		{
			Console.WriteLine("? no control named " + name);
			return;
		}
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.evt = evt;
		ptr.targetObj = control;
		control.OnInput(ref ptr);
	}

	// A one-finger slide across the screen on no control, as EZ GUI's UIManager hands it to its pointer
	// listeners (the HUD's aim gesture): a press, one drag event per frame of at most 10 px, a release.
	static void Drag(float dx, float dy)
	{
		if (UIManager.instance == null)
		{
			Console.WriteLine("? no UIManager to take the drag");
			return;
		}
		Vector3 from = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		Vector3 at = from;
		int steps = Math.Max(1, (int)Math.Ceiling(Math.Max(Math.Abs(dx), Math.Abs(dy)) / 10f));
		Vector3 step = new Vector3(dx / steps, dy / steps, 0f);
		UIManager.instance.DispatchPointer(new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.PRESS, devicePos = at, origPos = from }, null);
		for (int i = 0; i < steps; i++)
		{
			EngineHost.Step(FRAME);
			at += step;
			UIManager.instance.DispatchPointer(new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.DRAG, devicePos = at, origPos = from, inputDelta = step }, null);
		}
		EngineHost.Step(FRAME);
		UIManager.instance.DispatchPointer(new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.RELEASE, devicePos = at, origPos = from }, null);
	}
}
