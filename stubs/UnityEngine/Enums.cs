// Stand-in for UnityEngine's small enums: RuntimePlatform, ThreadPriority, ScreenOrientation, AudioRolloffMode.
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11
	}

	public enum ThreadPriority
	{
		High = 4
	}

	public enum ScreenOrientation
	{
		Portrait = 1
	}

	public enum AudioRolloffMode
	{
		Linear = 1
	}
}
