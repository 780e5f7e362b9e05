// Stand-in for UnityEngine.Screen, Resolution and SystemInfo: a fixed-size screen (SetResolution changes it) and a device with no renderer.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class Screen
	{
		public static int width { get; private set; } = 960;
		public static int height { get; private set; } = 640;
		public static ScreenOrientation orientation { get; } = ScreenOrientation.Portrait;
		public static int sleepTimeout { get; set; }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
		/// <summary>
		/// Takes effect at once here, while Unity applies a new resolution at the end of the frame.
		/// </summary>
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
	}

	public static class SystemInfo
	{
		public static string graphicsDeviceName { get { return "Stand-in (no renderer)"; } }
		public static string graphicsDeviceVersion { get { return "OpenGL ES 2.0 stand-in"; } }
		public static bool supportsImageEffects { get { return false; } }
	}
}
