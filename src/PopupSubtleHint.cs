/*
 * Small tap-to-dismiss hint shown inside another popup. ShowHintPopup sets the text, reveals the
 * button and plays its appearance animation, while HideHintPopup or a tap conceals it.
 */
using UnityEngine;

public class PopupSubtleHint : MonoBehaviour {
	
	private SpriteText messageText;
	private UIButton button;
	
	private	ManualAnimation messageAnimation;
	
	void Awake () {
		
		messageText = transform.Find("button/message").GetComponent<SpriteText>();
		button = transform.Find("button").GetComponent<UIButton>();
		messageAnimation = new ManualAnimation(button, "appearance");
		
		// The hint starts hidden.
		HideHintPopup();
	}
	
	void Update () {
		// The animation is stepped every frame, also while hidden.
		messageAnimation.Update(Realtime.deltaTime);
	}
	
	public void ShowHintPopup(string message)
	{
		button.renderer.enabled= true;
		messageText.renderer.enabled = true;
		
		messageText.Text = message;
		messageAnimation.Play();
	}
	
	public void HideHintPopup()
	{
		button.renderer.enabled= false;
		messageText.renderer.enabled = false;
		button.animation.Stop();
	}
	
	public void HintButton_InputDelegate(ref POINTER_INFO ptr)
	{
		switch( ptr.evt )
		{
		case POINTER_INFO.INPUT_EVENT.TAP :
			HideHintPopup();
			break;
		}
	}
}
