/*
 * Drives a ScaleformMovie through the native scaleformplugin. A message queued for the movie
 * reaches CallbackDelegate on its next Update, and InvokeAS arguments come out as one formatted
 * call.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

namespace GameTests;

using Assert = Xunit.Assert;

public class ScaleformMovieTests
{
	[DllImport("scaleformplugin")]
	static extern bool scaleformQueueMessage(uint movieID, string command, string args);

	[DllImport("scaleformplugin")]
	static extern IntPtr scaleformLastInvoke();

	[Fact]
	public void MovieLoadsAFileGetsItsMessagesAndPassesInvokeArguments()
	{
		TestGame.Fresh();
		ScaleformMovie movie = new GameObject("menu").AddComponent<ScaleformMovie>();
		Assert.True(movie.LoadFile(Path.GetTempFileName()));

		string command = null, args = null;
		movie.CallbackDelegate = (c, a) => { command = c; args = a; };
		// Movie 0 is the newest movie: this one.
		Assert.True(scaleformQueueMessage(0, "buy_weapon", "m4 100 0"));
		// SendMessage runs Update at once, so the queued message reaches the callback without a
		// frame passing.
		movie.gameObject.SendMessage("Update", null);
		Assert.Equal(("buy_weapon", "m4 100 0"), (command, args));

		object result = null;
		movie.InvokeAS("_root.setWeaponProperties", ref result, new object[] { "m4", 42, 1.5f });
		// The string argument is quoted, and the float 1.5f prints as 1.5.
		Assert.Equal("_root.setWeaponProperties(\"m4\", 42, 1.5)", Marshal.PtrToStringUTF8(scaleformLastInvoke()));
	}
}
