using System.Globalization;
using UnityEngine;

// The engine is one process-wide state: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Starts each test on a fresh engine with the host's scenes and assets, and a fresh save folder.
static class TestGame
{
	// The log lines since the last Fresh (still printed).
	public static readonly List<string> Log = new List<string>();

	public static string Fresh(bool online = true)
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Log.Clear();
		EngineHost.Log = line => { Log.Add(line); Console.WriteLine(line); };
		Environment.SetEnvironmentVariable("CONTENT_ROOT", online ? Path.Combine(AppContext.BaseDirectory, "content") : null);
		string work = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(work);
		EngineHost.Reset();
		Program.Setup(work);
		return work;
	}

	// Runs frames until the condition holds; false when it does not within the time.
	public static bool Until(Func<bool> condition, float seconds = 60f)
	{
		for (float t = 0; t < seconds; t += Program.FRAME)
		{
			if (condition())
			{
				return true;
			}
			EngineHost.Step(Program.FRAME);
		}
		return condition();
	}

	public static bool Loaded(string name)
	{
		return GameObject.Find(name) != null;
	}

	// The three tutorial missions of the first location count as passed.
	public static void PassTutorial()
	{
		for (int i = 0; i < 3; i++)
		{
			SaveManager.instance.IncreaseLocationCurrentMissionIndex("location_0");
		}
	}

	// A fresh start that runs the mission as the map's play button does, past the loading screen's tap.
	public static void Mission(string id)
	{
		Fresh();
		_ = GlobalManager.instance;
		SessionData.instance.RunLevel(Config.instance.allLocationData.SelectMany(l => l.missions).First(m => m.id_string == id), false);
		Xunit.Assert.True(Until(() => Loaded("EnemiesManager") && Loaded("HUD")));
		Program.Play("click");
	}
}
