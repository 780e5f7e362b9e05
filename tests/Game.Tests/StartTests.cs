/*
 * Runs a fresh save through the intro, the first tutorial mission and the menu, checking fetched
 * files and the calls the native plugin records into the movie. LastInvoke reads the newest call,
 * while TakeInvokes drains the calls since the previous take, so the order of takes matters.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

public class StartTests
{
	[DllImport("scaleformplugin")]
	static extern IntPtr scaleformLastInvoke();

	[DllImport("scaleformplugin")]
	static extern IntPtr scaleformTakeInvokes();

	public static string LastInvoke()
	{
		return Marshal.PtrToStringUTF8(scaleformLastInvoke());
	}

	// What the movie was told since the last call, one call a line.
	public static string[] TakeInvokes()
	{
		// Empty entries are dropped, so an empty buffer gives an empty array.
		return Marshal.PtrToStringUTF8(scaleformTakeInvokes()).Split('\n', StringSplitOptions.RemoveEmptyEntries);
	}

	[Fact]
	public void FreshSaveFetchesTheFilesPlaysTheFirstTutorialMissionThenTheMenuAnswersTheMovie()
	{
		string work = TestGame.Fresh();
		EngineHost.LoadScene("Intro");

		Assert.True(TestGame.Until(() => TestGame.Loaded("PlayerEngine")));
		Assert.True(File.Exists(Path.Combine(work, "hash.txt")));
		Assert.True(File.Exists(Path.Combine(work, "intro.3gp")));
		Assert.Equal("m1", SessionData.instance.missionData.id_string);

		Program.Play("click");
		// InstantWin ends the mission at once, so the menu loads next.
		GameplayManager.m_Instance.ProcessGameEvent(GameplayManager.GameEvent.InstantWin);
		Assert.True(TestGame.Until(() => TestGame.Loaded("Menu")));

		Program.Play("flash get_texts");
		Program.Play("flash get_player_info");
		// Drains the calls from the two earlier requests, so the next take holds only store calls.
		TakeInvokes();
		Program.Play("flash get_all_store_data");
		Assert.Contains(TakeInvokes(), call => call.StartsWith("_global.setStoreItem(\"equip\", \"medikit_01\", 1, \"Medkit\""));
		// The final store call is still reported after the take, so taking does not clear it.
		Assert.Equal("_root.onAllStoreDataLoaded(\"\")", LastInvoke());
		Program.Play("flash get_locations");
		Assert.StartsWith("_root.addMission(\"location_0\", ", TakeInvokes()[0]);
		Assert.Equal("_root.onAllMissionsAdded()", LastInvoke());
		// The recap on the loading screen waits for a tap.
		Program.Play("click");
		Assert.True(TestGame.Until(() => !TestGame.Loaded("LoadingScreen")));
	}
}
