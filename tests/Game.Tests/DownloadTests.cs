/*
 * Each test points the game at a content folder it builds itself, or clears CONTENT_ROOT to go
 * offline, then loads Intro or walks a player past the tutorial to the menu. It then checks the
 * log, the last Flash call and the DLC cache. The constructor's TestGame.Fresh gives every test
 * its own engine state and folder. Server runs before the scene that downloads, and Md5 makes a
 * checksum that a table-of-contents entry can match.
 */
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

// Intro's start-up download, the DLC update at the loading screen and the forced upgrade, against a content
// server folder that each test makes in its own work folder.
public class DownloadTests
{
	/// <summary>
	/// Both paths are relative to the server root; the 1.0.2 segment is the same one the cache
	/// folder dlc_cache/1.0.2 uses.
	/// </summary>
	const string TOC = "configs/1.0.2/stage_android/dlc_toc.xml";
	const string UPGRADE = "forced_upgrade/stage_test/fu_data_android.xml";

	string work;

	/// <summary>
	/// xUnit makes a new instance for each test, so every test starts on a fresh engine and a new
	/// temporary folder.
	/// </summary>
	public DownloadTests()
	{
		work = TestGame.Fresh();
	}

	// The server folder: the host's content plus the given files (path, text, path, text...); null = offline.
	void Server(params string[] files)
	{
		string root = Path.Combine(work, "server");
		Program.Copy(Path.Combine(AppContext.BaseDirectory, "content"), root);
		// Arguments come in path/text pairs, so an odd count throws on files[i + 1]; for example
		// Server(TOC, xml) writes one file under root/configs/1.0.2/stage_android.
		for (int i = 0; i < files.Length; i += 2)
		{
			// The nested folders are not in the copied content, and WriteAllText does not create
			// them.
			Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, files[i])));
			File.WriteAllText(Path.Combine(root, files[i]), files[i + 1]);
		}
		// The variable is set only after the folder is complete.
		Environment.SetEnvironmentVariable("CONTENT_ROOT", root);
	}

	static string Md5(string text)
	{
		// Convert.ToHexString gives upper-case hex, so it is lowered to the 32-character form the
		// checksums compare with.
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
	}

	// Intro starts a player past the three tutorial missions: the loading screen updates the DLC on its way to the menu.
	static void ToMenu()
	{
		// The tutorial must count as passed before StartGame, or Intro does not head for the menu.
		TestGame.PassTutorial();
		Intro.StartGame();
		Assert.True(TestGame.Until(() => TestGame.Loaded("Menu")));
	}

	[Fact]
	public void IntroFetchesOnlyMissingOrWrongSizeFilesShowsProgressAndStartsTheGame()
	{
		// The five-byte stale file is fetched again and ends at 0 bytes, while the empty video is
		// accepted, so no video download is logged.
		Server();
		File.WriteAllText(Path.Combine(work, "editor_menu.bytes"), "stale");
		File.WriteAllBytes(Path.Combine(work, "intro.3gp"), new byte[0]);
		EngineHost.LoadScene("Intro");

		Assert.True(TestGame.Until(() => TestGame.Loaded("LoadingScreen")));
		Assert.Contains("[DLC] Downloading Flash", TestGame.Log);
		Assert.Contains("[DLC] Valid Video Found On Device", TestGame.Log);
		Assert.DoesNotContain("[DLC] Downloading Video", TestGame.Log);
		Assert.Equal(0, new FileInfo(Path.Combine(work, "editor_menu.bytes")).Length);
		Assert.Contains(TestGame.Log, l => l.StartsWith("[gui] Downloading... | Progress: "));
	}

	[Fact]
	public void OfflineOrABadHashListShowsTheNoNetworkScreenAndRetryGoesOnOnceTheServerIsRight()
	{
		Environment.SetEnvironmentVariable("CONTENT_ROOT", null);
		EngineHost.LoadScene("Intro");
		Program.Wait(1f);
		string noNetwork = "[gui] Additional game data | An active network connection is needed to download the game data. | [Retry] | [Exit]";
		Assert.Equal(noNetwork, TestGame.Log.Last());

		// A list that lacks a name is refused the same way.
		Server("resources/1.0.2/stage/hash.txt", "fc-scenes.unity3d 1\neditor_menu.bytes 0\nintro_800x450.3gp 0\n");
		// Clearing the log lets Last show only what the retry produced.
		TestGame.Log.Clear();
		Program.Play("click Retry");
		Program.Wait(1f);
		Assert.Equal("[DLC] Hash File Invalid - Setting to Network Error to Force Restart and Re-Download", TestGame.Log.Last());

		// With the folder rebuilt from the host's content, Retry reaches the loading screen and
		// the video is fetched.
		Server();
		Program.Play("click Retry");
		Assert.True(TestGame.Until(() => TestGame.Loaded("LoadingScreen")));
		Assert.True(File.Exists(Path.Combine(work, "intro.3gp")));
	}

	[Fact]
	public void AChangedPackageIsDownloadedCheckedCachedAndTheStoreShowsItsPrice()
	{
		Const.InitDlcIfNeeded();
		// The clone is edited so the loaded default package is left as it is.
		XmlDocument store = (XmlDocument)DLC_Manager.instance.GetPackageXML("modwarsniper_store.xml").Clone();
		((XmlElement)store.SelectSingleNode("store_items/item[@id='armor_01']")).SetAttribute("priceSoft", "450");
		string changed = store.OuterXml;
		// The checksum is taken over exactly the served text, so the package passes its check and
		// the store sends the new price of 450.
		Server(TOC, "<tableOfContents><package name=\"modwarsniper_store.xml\" checksum=\"" + Md5(changed) + "\" server_url=\"store_v2.xml\"/></tableOfContents>",
			"store_v2.xml", changed);
		ToMenu();

		Program.Play("flash update_store_item armor_01");
		Assert.Contains(", 450, 0, ", StartTests.LastInvoke());
		Assert.Equal(changed, File.ReadAllText(Path.Combine(work, "dlc_cache/1.0.2/modwarsniper_store.xml")));
	}

	[Fact]
	public void OfflineOrABadChecksumTheLoadingScreenGoesOnWithTheDefaultPackage()
	{
		// Offline runs first, then online; the checksum "0123" is four characters and can never
		// equal a 32-character MD5, so both runs keep the default price of 500 and cache nothing.
		foreach (bool online in new[] { false, true })
		{
			Server(TOC, "<tableOfContents><package name=\"modwarsniper_store.xml\" checksum=\"0123\" server_url=\"store_v2.xml\"/></tableOfContents>",
				"store_v2.xml", "<store_items/>");
			if (!online) Environment.SetEnvironmentVariable("CONTENT_ROOT", null);
			ToMenu();

			Program.Play("flash update_store_item armor_01");
			Assert.Contains(", 500, 0, ", StartTests.LastInvoke());
			Assert.False(File.Exists(Path.Combine(work, "dlc_cache/1.0.2/modwarsniper_store.xml")));
		}
	}

	[Fact]
	public void APackageNewInTheServersListIsLeftOutOfTheNextUpdate()
	{
		// The table names a package the game does not have; the pause/resume update must finish
		// within two seconds without an exception.
		Server(TOC, "<tableOfContents><package name=\"modwarsniper_extra.xml\" checksum=\"1\" server_url=\"extra.xml\"/></tableOfContents>");
		ToMenu();
		Program.Play("pause");
		Program.Play("resume");
		Assert.True(TestGame.Until(() => !DLC_Manager.instance.isUpdating, 2f));
		Assert.DoesNotContain(TestGame.Log, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void AnUpgradeListNamingThisVersionShowsTheBoxWhoseButtonOpensTheUpgradeAddress()
	{
		Server(UPGRADE, "<forced_upgrade><obsolete_version version=\"1.0.2\" upgrade_url=\"market://details?id=upgrade\"/></forced_upgrade>");
		ToMenu();
		Program.Play("flash get_locations");
		Program.Wait(0.5f);
		Assert.Contains("\"forcedupgrade\")", StartTests.LastInvoke());

		// Button 1 of the forcedupgrade box opens the list's upgrade_url and asks the engine to
		// quit.
		Program.Play("flash message_box_button_pressed 1 forcedupgrade");
		Program.Wait(0.5f);
		Assert.Contains("[engine] open URL market://details?id=upgrade", TestGame.Log);
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void AnUnreadableUpgradeListIsDroppedAndTheMenuGoesOn()
	{
		Server(UPGRADE, "<forced_upgrade><obsolete_version");
		ToMenu();
		Program.Play("flash get_locations");
		Program.Wait(0.5f);
		// The expected text matches the game's log line as spelled.
		Assert.Contains(TestGame.Log, l => l.StartsWith("Exception while processing froced upgrade data, aborting"));
		Assert.DoesNotContain("forcedupgrade", StartTests.LastInvoke());
	}
}
