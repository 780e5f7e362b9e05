// Stand-in for the PlayHaven content request: there is no offer service, so every request fails and says so.
using LitJson;
using UnityEngine;

namespace PlayHaven
{
	public delegate void ErrorHandler(JsonData errorData);
	public delegate void DismissHandler();

	public class ContentRequest
	{
		public event ErrorHandler OnError;
		public event DismissHandler OnDismiss;
		string placement;

		public ContentRequest(string token, string secret, string placement)
		{
			this.placement = placement;
		}

		public void Send(bool showsOverlayImmediately)
		{
			Debug.Log("PlayHaven: offers off, placement " + placement + " not shown");
			JsonData error = new JsonData();
			error["error"] = "offers off";
			if (OnError != null)
				OnError(error);
		}
	}
}
