using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

public class ScaleformMovieTests
{
	[DllImport("scaleformplugin")]
	static extern bool scaleformQueueMessage(uint movieID, string command, string args);

	[DllImport("scaleformplugin")]
	static extern IntPtr scaleformLastInvoke();

	[Fact]
	public void MovieLoadsAFileGetsItsMessagesAndPassesInvokeArguments()
	{
		ScaleformMovie movie = new GameObject("menu").AddComponent<ScaleformMovie>();
		Assert.True(movie.LoadFile(Path.GetTempFileName()));

		string command = null, args = null;
		movie.CallbackDelegate = (c, a) => { command = c; args = a; };
		uint id = (uint)typeof(ScaleformMovie).GetField("movieID", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(movie);
		Assert.True(scaleformQueueMessage(id, "buy_weapon", "m4 100 0"));
		movie.SendMessage("Update");
		Assert.Equal(("buy_weapon", "m4 100 0"), (command, args));

		object result = null;
		movie.InvokeAS("_root.setWeaponProperties", ref result, new object[] { "m4", 42, 1.5f });
		Assert.Equal("_root.setWeaponProperties(\"m4\", 42, 1.5)", Marshal.PtrToStringUTF8(scaleformLastInvoke()));
	}
}
