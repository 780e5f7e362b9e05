// Stand-in for UnityEngine's device helpers: iPhoneUtils, iPhoneSettings, iPhoneMovie*/iPhoneNetworkReachability/iPhoneKeyboardType, AndroidJavaClass/AndroidJavaObject.
using System;

namespace UnityEngine
{
	public enum iPhoneMovieControlMode { CancelOnTouch = 2 }

	public enum iPhoneMovieScalingMode { AspectFit = 1 }

	public enum iPhoneNetworkReachability { NotReachable = 0, ReachableViaWiFiNetwork = 2 }

	public enum iPhoneKeyboardType { }

	public static class iPhoneUtils
	{
		// No video here: the movie is reported and ends at once.
		public static void PlayMovieURL(string url, Color bgColor, iPhoneMovieControlMode controlMode, iPhoneMovieScalingMode scalingMode)
		{
			Debug.Log("[engine] play movie " + url);
		}
	}

	public static class iPhoneSettings
	{
		public static iPhoneNetworkReachability internetReachability
		{
			get { return Application.internetReachability == NetworkReachability.NotReachable ? iPhoneNetworkReachability.NotReachable : iPhoneNetworkReachability.ReachableViaWiFiNetwork; }
		}
	}

	// Java is only there on an Android device; this platform is not one.
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { throw new PlatformNotSupportedException("AndroidJavaObject " + className + ": not an Android device"); }
		public T GetStatic<T>(string fieldName) { throw new PlatformNotSupportedException(); }
		public T Call<T>(string methodName, params object[] args) { throw new PlatformNotSupportedException(); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
