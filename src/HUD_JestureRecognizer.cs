/*
 * Turns pointer events from a UIManager on the same GameObject into a list of tracked touches and
 * recognises two-finger zoom and slide gestures, which it broadcasts with SendMessage. OnInput,
 * registered in Awake, adds, moves and removes MyPtrInfo entries and separately follows one
 * primary pointer whose last step GetPrimaryTouchDelta smooths and clamps. Update must see at
 * least one OnInput call since its previous run, or it drops every tracked touch. It then advances
 * the single-touch timers and, when both gesture flags allow, calls CheckJestureEvents.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HUD_JestureRecognizer : MonoBehaviour
{
	/// <summary>
	/// Single-touch timer threshold in seconds: crossing it while one touch is held, or releasing
	/// before it, snapshots that touch into m_p_pos and m_p_tgt.
	/// </summary>
	private const float MAGIC_TIME = 0.08f;
	private const float DELAY_AFTER_RELEASE = 0.3f;
	private int dbg_p_ticks;
	private float dbg_p_time;
	private Vector3 m_p_tgt;
	private Vector3 m_p_pos;
	private float m_primaryTimer;
	private float m_secondaryTimer;
	private float m_jestureTimer;
	private float m_delayAfterReleaseTimer;
	private Vector3 originalPos;
	private Vector3 targetPos;
	private Vector3 previousUserInputDelta;
	/// <summary>
	/// Action ID of the primary pointer; -1 means none.
	/// </summary>
	private int currentTackingId;
	private ArrayList m_trackedTouches;
	private float delta_zoom;
	private Vector3 delta_avg;
	private bool receivedEvent;
	private float m_zoomThreshold = 30f;
	private float m_twoFingerSlideThreshold = 30f;
	private float m_minDelayBetweenJestures = 0.3f;
	/// <summary>
	/// Action ID of a pointer pressed on a target object; -1 when there is none.
	/// </summary>
	private int targetActionID = -1;

	public Vector3 GetPrimaryTouchDelta()
	{
		// The raw delta is only the latest step, because OnInput sets originalPos to targetPos
		// before each move; it is averaged with the previous result and clamped per axis, with z
		// left unclamped. Example: previous (0,0), raw (300,-20) gives (150,-10), clamped to
		// (85,-10).
		Vector3 delta = this.targetPos - this.originalPos;
		delta = Vector3.Lerp(this.previousUserInputDelta, delta, 0.5f);
		delta.x = Mathf.Clamp(delta.x, -85f, 85f);
		delta.y = Mathf.Clamp(delta.y, -85f, 85f);
		this.previousUserInputDelta = delta;
		return this.previousUserInputDelta;
	}

	private void Awake()
	{
		// Without a UIManager component no pointer events ever arrive here.
		this.m_trackedTouches = new ArrayList(5);
		UIManager uiManager = base.GetComponent<UIManager>();
		if (uiManager)
		{
			uiManager.AddMouseTouchPtrListener(new UIManager.PointerInfoDelegate(this.OnInput));
		}
		this.previousUserInputDelta = (this.originalPos = (this.targetPos = new Vector3(0f, 0f, 0f)));
		this.currentTackingId = -1;
	}

	private void Update()
	{
		if (Application.isEditor)
		{
			if (Input.GetKeyDown("q"))
			{
				// Editor-only simulated touch with action ID -1 at a fixed screen point.
				HUD_JestureRecognizer.MyPtrInfo keyTouch = new HUD_JestureRecognizer.MyPtrInfo();
				keyTouch.actionID = -1;
				keyTouch.origPos = new Vector3(50f, 200f, 0f);
				keyTouch.devicePos = new Vector3(50f, 200f, 0f);
				keyTouch.inputDelta = Vector3.zero;
				this.m_trackedTouches.Add(keyTouch);
			}
			if (Input.GetKeyUp("q"))
			{
				foreach (HUD_JestureRecognizer.MyPtrInfo touch in this.m_trackedTouches)
				{
					if (touch.actionID == -1)
					{
						// The break leaves the loop before the changed list's enumerator advances
						// again, which would throw.
						this.m_trackedTouches.Remove(touch);
						break;
					}
				}
			}
		}
		if (PopupsManager.instance.isPopupActive)
		{
			this.m_trackedTouches.Clear();
			// Makes the primary delta zero while a popup is open.
			this.targetPos = this.originalPos;
		}
		if (this.m_trackedTouches.Count > 0 && !this.receivedEvent)
		{
			this.m_trackedTouches.Clear();
		}
		this.receivedEvent = false;
		if (this.m_trackedTouches.Count == 1)
		{
			HUD_JestureRecognizer.MyPtrInfo touch = (HUD_JestureRecognizer.MyPtrInfo)this.m_trackedTouches[0];
			// A single touch held between 0.04 and 0.08 s that moved less than 5 units jumps
			// straight to the threshold, so the snapshot below is skipped for it.
			if (this.m_primaryTimer > 0.04f && this.m_primaryTimer < MAGIC_TIME && (touch.devicePos - touch.origPos).sqrMagnitude < 25f)
			{
				this.m_primaryTimer = MAGIC_TIME;
				this.m_secondaryTimer = 0f;
			}
			// True only on the frame the timer crosses the threshold, e.g. 0.07 + 0.016 = 0.086.
			if (this.m_primaryTimer < MAGIC_TIME && this.m_primaryTimer + Time.deltaTime > MAGIC_TIME)
			{
				this.m_p_pos = touch.origPos;
				this.m_p_tgt = touch.devicePos;
				this.m_secondaryTimer = MAGIC_TIME;
			}
			this.m_primaryTimer += Time.deltaTime;
		}
		else
		{
			this.m_primaryTimer = 0f;
		}
		// The secondary timer counts down from the threshold and rests at zero.
		this.m_secondaryTimer -= Time.deltaTime;
		if (this.m_secondaryTimer < 0f)
		{
			this.m_secondaryTimer = 0f;
		}
		this.m_delayAfterReleaseTimer -= Time.deltaTime;
		if (this.m_delayAfterReleaseTimer < 0f)
		{
			this.m_delayAfterReleaseTimer = 0f;
		}
		if (TutorialManager.gesturesEnabled && HUD_ControlsEventsHandling.m_gesturesEnabled)
		{
			this.CheckJestureEvents();
		}
	}

	private void CheckJestureEvents()
	{
		if (this.m_trackedTouches.Count == 2)
		{
			// Gestures can fire at most once per m_minDelayBetweenJestures seconds; OnInput
			// presets this timer to that delay so the first check can fire at once.
			this.m_jestureTimer += Time.deltaTime;
			HUD_JestureRecognizer.MyPtrInfo firstTouch = (HUD_JestureRecognizer.MyPtrInfo)this.m_trackedTouches[0];
			HUD_JestureRecognizer.MyPtrInfo secondTouch = (HUD_JestureRecognizer.MyPtrInfo)this.m_trackedTouches[1];
			// Change in finger separation since the origins: positive when spreading, negative
			// when pinching.
			this.delta_zoom = (firstTouch.devicePos - secondTouch.devicePos).magnitude - (firstTouch.origPos - secondTouch.origPos).magnitude;
			// Average displacement of the two fingers from their origins.
			this.delta_avg = (firstTouch.devicePos + secondTouch.devicePos - (firstTouch.origPos + secondTouch.origPos)) / 2f;
			if (this.m_jestureTimer >= this.m_minDelayBetweenJestures)
			{
				// A zoom also needs the fingers' horizontal moves to oppose or one to be zero.
				// Example: x 100 and 200 now at 80 and 230 gives 150 - 100 = 50 > 30 and (-20)(30)
				// <= 0, so a zoom of 50 is sent.
				if (Mathf.Abs(this.delta_zoom) > this.m_zoomThreshold && (firstTouch.devicePos.x - firstTouch.origPos.x) * (secondTouch.devicePos.x - secondTouch.origPos.x) <= 0f)
				{
					base.SendMessage("OnZoomJesture", this.delta_zoom, SendMessageOptions.DontRequireReceiver);
					this.m_jestureTimer = 0f;
					// Moves both origins to the current positions so the next gesture is measured
					// from here.
					HUD_JestureRecognizer.MyPtrInfo firstEntry = (HUD_JestureRecognizer.MyPtrInfo)this.m_trackedTouches[0];
					firstEntry.origPos = firstTouch.devicePos;
					this.m_trackedTouches[0] = firstEntry;
					HUD_JestureRecognizer.MyPtrInfo secondEntry = (HUD_JestureRecognizer.MyPtrInfo)this.m_trackedTouches[1];
					secondEntry.origPos = secondTouch.devicePos;
					this.m_trackedTouches[1] = secondEntry;
				}
				else if (this.delta_avg.sqrMagnitude > this.m_twoFingerSlideThreshold * this.m_twoFingerSlideThreshold)
				{
					base.SendMessage("OnTwoFingerSlideJesture", this.delta_avg, SendMessageOptions.DontRequireReceiver);
					this.m_jestureTimer = 0f;
					HUD_JestureRecognizer.MyPtrInfo firstEntry = (HUD_JestureRecognizer.MyPtrInfo)this.m_trackedTouches[0];
					firstEntry.origPos = firstTouch.devicePos;
					this.m_trackedTouches[0] = firstEntry;
					HUD_JestureRecognizer.MyPtrInfo secondEntry = (HUD_JestureRecognizer.MyPtrInfo)this.m_trackedTouches[1];
					secondEntry.origPos = secondTouch.devicePos;
					this.m_trackedTouches[1] = secondEntry;
				}
			}
		}
	}

	public void OnInput(POINTER_INFO ptr)
	{
		this.receivedEvent = true;
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.PRESS:
			if (ptr.targetObj == null)
			{
				this.currentTackingId = ptr.actionID;
				this.targetPos = (this.originalPos = ptr.devicePos);
				this.m_trackedTouches.Add(HUD_JestureRecognizer.MyPtrInfo.CreateFrom(ptr));
				this.m_primaryTimer = 0f;
				this.m_secondaryTimer = 0f;
				this.m_jestureTimer = this.m_minDelayBetweenJestures;
				if (this.m_trackedTouches.Count == 1)
				{
					this.dbg_p_ticks = 0;
					this.dbg_p_time = 0f;
				}
			}
			else
			{
				this.targetActionID = ptr.actionID;
			}
			break;
		case POINTER_INFO.INPUT_EVENT.NO_CHANGE:
		case POINTER_INFO.INPUT_EVENT.MOVE:
		case POINTER_INFO.INPUT_EVENT.DRAG:
		{
			// The primary pointer follows moves only with at most one device touch or while a
			// pointer is held on a target object.
			if (Input.touchCount <= 1 || this.targetActionID != -1)
			{
				if (this.currentTackingId == ptr.actionID)
				{
					Debug.Log(string.Concat(new object[]
					{
						"*** event = ",
						ptr.evt,
						"ptr.actionID = ",
						ptr.actionID,
						"count = ",
						Input.touchCount
					}));
					this.originalPos = this.targetPos;
					// NO_CHANGE leaves originalPos equal to targetPos, so the primary delta
					// becomes zero.
					if (ptr.evt != POINTER_INFO.INPUT_EVENT.NO_CHANGE)
					{
						this.targetPos = ptr.devicePos;
					}
				}
			}
			if (this.m_trackedTouches.Count == 1)
			{
				this.dbg_p_ticks++;
				this.dbg_p_time += Time.deltaTime;
			}
			for (int i = 0; i < this.m_trackedTouches.Count; i++)
			{
				if (((HUD_JestureRecognizer.MyPtrInfo)this.m_trackedTouches[i]).actionID == ptr.actionID)
				{
					((HUD_JestureRecognizer.MyPtrInfo)this.m_trackedTouches[i]).UpdateFrom(ptr);
					break;
				}
			}
			break;
		}
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
		case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
		{
			if (this.targetActionID == ptr.actionID)
			{
				this.targetActionID = -1;
			}
			// Releasing the primary pointer zeroes its delta and frees the slot.
			if (this.currentTackingId == ptr.actionID)
			{
				Debug.Log(string.Concat(new object[]
				{
					"*** event = ",
					ptr.evt,
					"ptr.actionID = ",
					ptr.actionID,
					"count = ",
					Input.touchCount
				}));
				this.targetPos = (this.originalPos = ptr.devicePos);
				this.currentTackingId = -1;
			}
			bool isTracked = false;
			for (int j = 0; j < this.m_trackedTouches.Count; j++)
			{
				if (((HUD_JestureRecognizer.MyPtrInfo)this.m_trackedTouches[j]).actionID == ptr.actionID)
				{
					isTracked = true;
				}
			}
			if (isTracked)
			{
				// A lone touch released before the threshold is snapshotted like one that crosses
				// it.
				if (this.m_trackedTouches.Count == 1 && this.m_primaryTimer < MAGIC_TIME)
				{
					this.m_p_pos = ((HUD_JestureRecognizer.MyPtrInfo)this.m_trackedTouches[0]).origPos;
					this.m_p_tgt = ((HUD_JestureRecognizer.MyPtrInfo)this.m_trackedTouches[0]).devicePos;
					this.m_secondaryTimer = MAGIC_TIME;
				}
				this.m_primaryTimer = 0f;
				this.m_jestureTimer = this.m_minDelayBetweenJestures;
				if (this.m_trackedTouches.Count == 2)
				{
					// Lifting one of two fingers starts the post-release delay.
					this.m_delayAfterReleaseTimer = DELAY_AFTER_RELEASE;
				}
				foreach (HUD_JestureRecognizer.MyPtrInfo touch in this.m_trackedTouches)
				{
					if (touch.actionID == ptr.actionID)
					{
						this.m_trackedTouches.Remove(touch);
						break;
					}
				}
				for (int k = 0; k < this.m_trackedTouches.Count; k++)
				{
					if (((HUD_JestureRecognizer.MyPtrInfo)this.m_trackedTouches[k]).actionID == ptr.actionID)
					{
						((HUD_JestureRecognizer.MyPtrInfo)this.m_trackedTouches[k]).UpdateFrom(ptr);
						break;
					}
				}
			}
			break;
		}
		}
	}

	public class MyPtrInfo
	{
		public int actionID;
		public Vector3 devicePos;
		public Vector3 origPos;
		public Vector3 inputDelta;

		/// <summary>
		/// Copies the press's own origin, so the first gesture is measured from where the finger
		/// went down.
		/// </summary>
		public static HUD_JestureRecognizer.MyPtrInfo CreateFrom(POINTER_INFO ptr)
		{
			return new HUD_JestureRecognizer.MyPtrInfo
			{
				actionID = ptr.actionID,
				devicePos = ptr.devicePos,
				origPos = ptr.origPos,
				inputDelta = Vector3.zero
			};
		}

		public void UpdateFrom(POINTER_INFO ptr)
		{
			if (this.actionID == ptr.actionID)
			{
				// An entry still at its origin, which is also true right after a gesture resets
				// origins, gets a quarter of the event's delta, e.g. (8,4,0) becomes (2,1,0);
				// later moves get it in full.
				if (this.devicePos == this.origPos)
				{
					this.inputDelta = ptr.inputDelta / 4f;
				}
				else
				{
					this.inputDelta = ptr.inputDelta;
				}
				this.devicePos = ptr.devicePos;
			}
		}
	}
}
