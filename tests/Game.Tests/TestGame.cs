using System.Globalization;
using UnityEngine;

// The engine is one process-wide state: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Starts each test on a fresh engine with the host's scenes and assets, and a fresh save folder.
static class TestGame
{
	public static string Fresh()
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		string work = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(work);
		EngineHost.Reset();
		EngineHost.SetPaths(Path.Combine(AppContext.BaseDirectory, "Assets"), work);
		Scenes.Register();
		return work;
	}
}
