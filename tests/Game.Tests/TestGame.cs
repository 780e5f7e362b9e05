using System.Globalization;
using UnityEngine;

// The engine is one process-wide state: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Starts each test on a fresh engine with the host's scenes and assets, and a fresh save folder.
static class TestGame
{
	public static string Fresh(bool online = true)
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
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
}
