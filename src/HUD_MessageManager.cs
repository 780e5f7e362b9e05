/*
 * Shows queued HUD text messages on three SpriteText lines, one per priority, plus a separate
 * recap line and short-lived floating debug texts. The AddMessage overloads map an importance to a
 * queue: 0 is low, 1 is medium, and anything else is high. A new message shows at once if its
 * queue was empty. Each frame, Update counts down the head of each queue and moves to the next
 * record when its time runs out. Awake must run before any AddMessage call, since it looks up the
 * child texts and sets Instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class HUD_MessageManager : MonoBehaviour {
	/// <summary>
	/// Named importances for AddMessage: low 0, medium 1, high 2.
	/// </summary>
	public enum EMessagePriority { PRIORITY_LOW, PRIORITY_MEDIUM, PRIORITY_HIGH }

	/// <summary>
	/// Message kinds given as an importance; a rocket launch is high (2).
	/// </summary>
	public enum Type { RocketLauncher = 2 }

	/// <summary>
	/// duration is counted down in place by UpdateMessages while the record heads its queue, so it
	/// holds the time left, not the original length.
	/// </summary>
	private class MessageRecord {
		public string text;
		public float duration;
		public bool flashing;
		public Color color;
		public MessageRecord(string msgText, float msgDur, bool msgFlashing, Color msgColor) {
			text = msgText;
			duration = msgDur;
			flashing = msgFlashing;
			color = msgColor;
		}
	}

	/// <summary>
	/// Assigned in Awake, so it is null before any instance wakes and then refers to the most
	/// recently awakened one.
	/// </summary>
	private static HUD_MessageManager m_Instance;
	public static HUD_MessageManager Instance {
		get { return m_Instance; }
	}

	/// <summary>
	/// The recap line has no queue or timer; it stays as set until ShowRecapMessage or
	/// HideRecapMessage changes it.
	/// </summary>
	private SpriteText m_messageVeryHighText;
	private SpriteText m_messageHighText;
	private SpriteText m_messageMediumText;
	private SpriteText m_messageLowText;
	/// <summary>
	/// Template cloned by AddMessageDebug; Awake hides its renderer so only the clones are seen.
	/// </summary>
	private GameObject m_messageSample;

	public const float MESSAGE_HIGH_PRIORITY_DURATION = 4f;
	public const float MESSAGE_MEDIUM_PRIORITY_DURATION = 3f;
	public const float MESSAGE_LOW_PRIORITY_DURATION = 2f;

	public static readonly Color MESSAGE_COLOR_HIGH_PRIORITY = new Color(1.0f, 0.0f, 0.0f, 1.0f);
	public static readonly Color MESSAGE_COLOR_MEDIUM_PRIORITY = new Color(1.0f, 0.607f, 0.0f, 1.0f);
	public static readonly Color MESSAGE_COLOR_LOW_PRIORITY = new Color(1.0f, 1.0f, 1.0f, 1.0f);

	private List<GameObject> messageList = new List<GameObject>();
	private Queue<MessageRecord> m_messagesHighPriority = new Queue<MessageRecord>();
	private Queue<MessageRecord> m_messagesMediumPriority = new Queue<MessageRecord>();
	private Queue<MessageRecord> m_messagesLowPriority = new Queue<MessageRecord>();


	// Use this for initialization
	void Awake () {
		m_messageVeryHighText = transform.FindChild("messageVeryHigh").GetComponent<SpriteText>();
		m_messageHighText = transform.FindChild("messageHigh").GetComponent<SpriteText>();
		m_messageMediumText = transform.FindChild("messageMedium").GetComponent<SpriteText>();
		m_messageLowText = transform.FindChild("messageLow").GetComponent<SpriteText>();

		m_messageSample = transform.FindChild("messageEffect").gameObject;
		m_messageSample.renderer.enabled = false;

		m_messageVeryHighText.renderer.enabled = false;
		
		m_Instance = this;
	}
	
	// Update is called once per frame
	void Update () {
		// High priority passes fastHide false, so a high message always lasts its full duration
		// even when others wait behind it.
		UpdateMessages(m_messagesHighPriority, m_messageHighText, false);
		UpdateMessages(m_messagesMediumPriority, m_messageMediumText, true);
		UpdateMessages(m_messagesLowPriority, m_messageLowText, true);

		UpdateMessagesDebug();
	}

	/// <summary>
	/// Example: at 60 fps, a record with 2 seconds loses about 0.0167 per frame and expires after
	/// roughly 120 frames. It is then dequeued, and RefreshMessage shows the next record or hides
	/// the line.
	/// </summary>
	private void UpdateMessages(Queue<MessageRecord> messages, SpriteText spriteText, bool fastHide) {
		float deltaTime = Time.deltaTime;
		if(messages.Count > 0) {
			MessageRecord currentMessage = messages.Peek();
			currentMessage.duration -= deltaTime;
			// With fastHide, a record is dropped early once the line's animation has stopped, but
			// only while another record waits. The last message in a queue therefore still runs
			// its whole duration.
			if(currentMessage.duration <= 0.0f || (fastHide && !spriteText.animation.isPlaying && messages.Count > 1)) {
				messages.Dequeue();
				RefreshMessage(messages, spriteText);
			}
			else {
				// Replaying the clip whenever nothing is playing makes a flashing message keep
				// flashing until it expires.
				if(currentMessage.flashing && !spriteText.animation.isPlaying) {
					spriteText.animation.Play("messageFlashing");
				}
			}
		}
		else {
			spriteText.renderer.enabled = false;
		}
	}

	/// <summary>
	/// Stop before Play restarts the default animation from its beginning, so each new head message
	/// replays its effect even if the previous one was mid-animation.
	/// </summary>
	private void RefreshMessage(Queue<MessageRecord> messages, SpriteText spriteText) {
		if(messages.Count > 0) {
			MessageRecord currentMessage = messages.Peek();
			spriteText.Text = currentMessage.text;
			spriteText.animation.Stop();
			spriteText.animation.Play();
			spriteText.renderer.enabled = true;
			spriteText.SetColor(currentMessage.color);
		} else {
			spriteText.renderer.enabled = false;
			spriteText.animation.Stop();
		}
	}

	private void AddHighPriorityMessage(string text, float duration, bool flashing, Color color) {
		m_messagesHighPriority.Enqueue(new MessageRecord(text, duration, flashing, color));

		// A count of one means the queue was empty, so this record is now the head and must be
		// shown here. Later records wait until UpdateMessages dequeues the ones ahead.
		if(m_messagesHighPriority.Count == 1) {
			RefreshMessage(m_messagesHighPriority, m_messageHighText);
		}
	}

	private void AddMediumPriorityMessage(string text, float duration, bool flashing, Color color) {
		m_messagesMediumPriority.Enqueue(new MessageRecord(text, duration, flashing, color));
		
		if(m_messagesMediumPriority.Count == 1) {
			RefreshMessage(m_messagesMediumPriority, m_messageMediumText);
		}
	}
	
	private void AddLowPriorityMessage(string text, float duration, bool flashing, Color color) {
		m_messagesLowPriority.Enqueue(new MessageRecord(text, duration, flashing, color));		
		if(m_messagesLowPriority.Count == 1) {
			RefreshMessage(m_messagesLowPriority, m_messageLowText);
		}
	}

	public void ShowRecapMessage(string text, Color color) {
		m_messageVeryHighText.Text = text;
		m_messageVeryHighText.SetColor(color);
		m_messageVeryHighText.renderer.enabled = true;
	}

	public void HideRecapMessage() {
		m_messageVeryHighText.renderer.enabled = false;
	}

	/// <summary>
	/// Any value other than 0 or 1 falls to high priority, so 2, 5 or -1 all give a red four-second
	/// message. Type.RocketLauncher, cast to 2, lands there too.
	/// </summary>
	public void AddMessage(string text, int importance) {
		switch (importance) {
			case 0: // LOW Priority
	            AddLowPriorityMessage(text, MESSAGE_LOW_PRIORITY_DURATION, false, MESSAGE_COLOR_LOW_PRIORITY);
	            break;
			case 1: // MED Priority
	            AddMediumPriorityMessage(text, MESSAGE_MEDIUM_PRIORITY_DURATION, false, MESSAGE_COLOR_MEDIUM_PRIORITY);
	            break;
	        default: // HI Priority
	            AddHighPriorityMessage(text, MESSAGE_HIGH_PRIORITY_DURATION, false, MESSAGE_COLOR_HIGH_PRIORITY);
	            break;
	    }
	}

	/// <summary>
	/// The enum's values 0, 1 and 2 line up with the int cases, so the cast picks the matching
	/// queue.
	/// </summary>
	public void AddMessage(string text, EMessagePriority importance) {
		AddMessage(text, (int)importance);
	}

	public void AddMessage(string text, EMessagePriority importance, float duration, bool flashing, Color color) {
		AddMessage(text, (int)importance, duration, flashing, color);
	}

	/// <summary>
	/// Keeps the priority's standard color but lets the caller set duration and flashing.
	/// </summary>
	public void AddMessage(string text, int importance, float duration, bool flashing) {
		switch (importance) {
			case 0: // LOW Priority
	            AddLowPriorityMessage(text, duration, flashing, MESSAGE_COLOR_LOW_PRIORITY);
	            break;
			case 1: // MED Priority
	            AddMediumPriorityMessage(text, duration, flashing, MESSAGE_COLOR_MEDIUM_PRIORITY);
	            break;
	        default: // HI Priority
	            AddHighPriorityMessage(text, duration, flashing, MESSAGE_COLOR_HIGH_PRIORITY);
	            break;
	    }
	}

	public void AddMessage(string text, int importance, float duration, bool flashing, Color color) {
		switch (importance) {
			case 0: // LOW Priority
	            AddLowPriorityMessage(text, duration, flashing, color);
	            break;
			case 1: // MED Priority
	            AddMediumPriorityMessage(text, duration, flashing, color);
	            break;
	        default: // HI Priority
	            AddHighPriorityMessage(text, duration, flashing, color);
	            break;
	    }
	}

	/// <summary>
	/// Each clone is scheduled for destruction after 1.5 seconds. Its entry in messageList then
	/// tests false and is pruned by UpdateMessagesDebug.
	/// </summary>
	public void AddMessageDebug(string text, Vector2 pos) {
		if(m_messageSample) {
			GameObject msgCopy = GameObject.Instantiate(m_messageSample) as GameObject;
			msgCopy.transform.Translate(pos.x, pos.y, transform.position.z);
			SpriteText msgCopyText = msgCopy.GetComponent<SpriteText>();
			if(msgCopyText) {
				msgCopyText.Text = text;
				msgCopy.renderer.enabled = true;
			}

			GameObject.Destroy(msgCopy, 1.5f);
			messageList.Add(msgCopy);
		}
	}
	
	/// <summary>
	/// Moves each live clone up 1.5 units per frame. Destroyed clones are removed, and i is stepped
	/// back so the element shifted into slot i is not skipped.
	/// </summary>
	private void UpdateMessagesDebug() {
		Vector3 pos = Vector3.zero;
		GameObject msgCopy = null;

		for(int i = 0; i < messageList.Count; i++) {
			if(messageList[i]) {
				msgCopy = messageList[i];
				pos = msgCopy.transform.position;
				pos.y += 1.5f;
				msgCopy.transform.position = pos;
			} else {
				messageList.RemoveAt(i);
				i--;
			}
		}
	}
}
