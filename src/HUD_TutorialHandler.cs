/*
 * Drives the tutorial HUD by deciding which on-screen controls the player may use at each tutorial
 * step, and by pointing a blinking arrow at the control to press. Awake finds each named child
 * control and gives it an index in the control list in a fixed order, and each index doubles as a
 * bit position in the enable masks. TutorialManager calls LockControls with a state to disable
 * controls and pick a flashing control, and UnlockControls to restore them. Update blinks the
 * arrow and asks TutorialManager to check its events every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class HUD_TutorialHandler : MonoBehaviour
{
	/// <summary>
	/// Wraps one HUD child object together with the kind of script that stores its enabled flag.
	/// </summary>
	class HUDControl
	{
		public const int BUTTON = 0;
		public const int USEABLE_BUTTON = 1;
		
		public GameObject control;
		public int type;
		
		public HUDControl(GameObject control, int type)
		{
			this.control = control;
			this.type = type;
		}
		
		public bool enabled
		{
			get
			{
				switch (type)
				{
				case USEABLE_BUTTON:
					return control.GetComponent<UseableButton>().enabled;
				}
				return control.GetComponent<AutoSpriteControlBase>().enabled;
			}
			set
			{
				switch (type)
				{
				case USEABLE_BUTTON:
					control.GetComponent<AutoSpriteControlBase>().enabled = value;
					break;
				default:
					control.GetComponent<AutoSpriteControlBase>().enabled = value;
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// List index equals the id stored in the matching int field below, and bit n of any mask
	/// refers to index n.
	/// </summary>
	private List<HUDControl> controls = new List<HUDControl>();
	
	private const int FIRE_OFFSET = 28;
	private AutoSpriteControlBase m_flashingItem;
	private float m_flashTime;
	
	public AutoSpriteControlBase activeControl
	{
		get { return m_flashingItem; }
	}
	
	private static HUD_TutorialHandler m_Instance;
	
	public static HUD_TutorialHandler Instance
	{
		get { return m_Instance; }
	}
	
	public GameObject m_gesturesMenu;
	
	private PopupSubtleHint m_hintPopup;
	
	private int MASK_ALL;
	private int MEDKIT;
	private int AIRSRIKE_02;
	private int MOVE_LEFT;
	private int MOVE_RIGHT;
	private int MOVE_AMMO_LEFT;
	private int MOVE_AMMO_RIGHT;
	private int COVER;
	private int WEAPON_CHANGE;
	private int RELOAD;
	private int SCOPE;
	private int FIRE;
	
	private PackedSprite arrow;
	
	private void AddControlToList(string controlName, ref int id)
	{
		AddControlToList(controlName, ref id, HUDControl.BUTTON);
	}
	
	/// <summary>
	/// Ids follow call order, so the order of the calls in Awake sets every mask bit; each call
	/// also adds its bit to MASK_ALL, so ten controls give 1023.
	/// </summary>
	private void AddControlToList(string controlName, ref int id, int type)
	{
		id = controls.Count;
		MASK_ALL |= 1 << (id & 31);
		controls.Add(new HUDControl(transform.FindChild(controlName).gameObject, type));
	}
	
	private void Awake()
	{
		m_flashingItem = null;
		
		arrow = transform.Find("tutorialArrow").GetComponent<PackedSprite>();
		arrow.renderer.enabled = false;
		
		AddControlToList("medikit_01", ref MEDKIT, HUDControl.USEABLE_BUTTON);
		AddControlToList("airstrike_02", ref AIRSRIKE_02, HUDControl.USEABLE_BUTTON);
		AddControlToList("moveLeftButton", ref MOVE_LEFT);
		AddControlToList("moveRightButton", ref MOVE_RIGHT);
		// Nested paths reach the ammo icons inside the move buttons, so these icons are separate
		// entries with their own enable flags.
		AddControlToList("moveRightButton/rightAmmoIcon", ref MOVE_AMMO_RIGHT);
		AddControlToList("moveLeftButton/leftAmmoIcon", ref MOVE_AMMO_LEFT);
		AddControlToList("coverButton", ref COVER);
		AddControlToList("weaponChangeButton", ref WEAPON_CHANGE);
		AddControlToList("scopeButton", ref SCOPE);
		AddControlToList("fireButton", ref FIRE);
		
		m_hintPopup = transform.FindChild("popupSubtleHint").GetComponent<PopupSubtleHint>();
		
		// The instance is published only after the list is filled, so callers that reach it
		// through Instance find the ids already assigned.
		m_Instance = this;
	}
	
	private void Start()
	{
		// Checks the save flags in priority order and runs only the first tutorial part that
		// matches; with none set the tutorial is finished.
		if (SaveManager.instance.needToLoadFirstTutorialMission)
			TutorialManager.Instance.StartFirstPart();
		else if (SaveManager.instance.needToLoadSecondTutorialMission)
			TutorialManager.Instance.StartSecondPart();
		else if (SaveManager.instance.needToLoadBossTutorialMission)
			TutorialManager.Instance.StartThirdPart();
		else
			TutorialManager.Instance.Finish();
	}
	
	/// <summary>
	/// With Awake's order, Mask(COVER) | Mask(FIRE) is 64 | 512 = 576.
	/// </summary>
	private int Mask(int id)
	{
		return 1 << id;
	}
	
	public void SetAllControlsEnabled(bool enabled)
	{
		SetControlsEnabledByMask(enabled, MASK_ALL);
	}
	
	/// <summary>
	/// Walks the list in parallel with a counter, so a control changes only when its index bit is
	/// set in mask and the rest keep their current state.
	/// </summary>
	public void SetControlsEnabledByMask(bool enabled, int mask)
	{
		int n = 0;
		foreach (HUDControl control in controls)
		{
			if ((1 << n & mask) != 0)
				control.enabled = enabled;
			n++;
		}
	}
	
	public void SetControlEnabled(bool enabled, int id)
	{
		controls[id].enabled = enabled;
	}

	/// <summary>
	/// Places the arrow relative to the flashing control's position and fixes its z at 90, so
	/// m_flashingItem must already be set by ChooseFlashControl.
	/// </summary>
	private void SetArrowTranform(float xOffset, float yOffset, float arrowAngle)
	{
		Vector3 pos = m_flashingItem.transform.position;
		pos.x += xOffset;
		pos.y += yOffset;
		pos.z = 90;
		arrow.transform.position = pos;
		arrow.transform.localEulerAngles = new Vector3(0, 0, arrowAngle);
	}

	/// <summary>
	/// Marks the control that the arrow points at and makes sure it stays usable after the
	/// preceding disable-all.
	/// </summary>
	private void ChooseFlashControl(int controlId)
	{
		m_flashingItem = controls[controlId].control.GetComponent<AutoSpriteControlBase>();
		controls[controlId].enabled = true;
	}

	/// <summary>
	/// Each state first disables controls, then may pick one control to flash and place the arrow
	/// beside it, where the offsets are the control's width and height and the angle turns the
	/// arrow toward it.
	/// </summary>
	public void LockControls(TutorialManager.StateId stateId, params object[] pars)
	{
		PlayerEngineBehaviour player = PlayerEngineBehaviour.Instance;

		switch (stateId)
		{
			case TutorialManager.StateId.START_FIRST_MISSION:
				SetAllControlsEnabled(false);
				break;

			case TutorialManager.StateId.FIRST_SHOOT:
				SetAllControlsEnabled(false);
				ChooseFlashControl(FIRE);
				// The arrow starts one width left and one height up from the fire button, pulled
				// back by 28 units on each axis, and is rotated 135 degrees.
				SetArrowTranform(-m_flashingItem.width + FIRE_OFFSET, m_flashingItem.height - FIRE_OFFSET, 135);
				break;

			case TutorialManager.StateId.FIRST_KILLS:
				SetAllControlsEnabled(false);
				SetControlEnabled(true, FIRE);
				break;
								
			case TutorialManager.StateId.FIND_REFILLER:
				SetAllControlsEnabled(false);
				// pars[0] must hold a boxed int; -1 picks the left ammo icon and left move button,
				// and any other value picks the right ones.
				if ((int)pars[0] == -1)
				{
					ChooseFlashControl(MOVE_AMMO_LEFT);
					SetControlEnabled(true, MOVE_LEFT);
					SetArrowTranform(m_flashingItem.width, 0, 0);
				}
				else
				{
					ChooseFlashControl(MOVE_AMMO_RIGHT);
					SetControlEnabled(true, MOVE_RIGHT);
					SetArrowTranform(-m_flashingItem.width, 0, 180);
				}
				break;
								
			case TutorialManager.StateId.REFILL_AMMO:
				SetAllControlsEnabled(false);
				ChooseFlashControl(COVER);
				SetArrowTranform(-m_flashingItem.width, m_flashingItem.height, 135);
				break;

			case TutorialManager.StateId.FIRST_KILLS_FINISH_OFF:
				SetAllControlsEnabled(false);
				SetControlsEnabledByMask(true, Mask(COVER) | Mask(FIRE));
				break;
								
			case TutorialManager.StateId.HELICOPTER_INCOMING:
				// Leaves the other controls as the previous state set them and only turns these
				// four off.
				SetControlsEnabledByMask(false, Mask(SCOPE) | Mask(AIRSRIKE_02) | Mask(MEDKIT) | Mask(WEAPON_CHANGE));
				break;

			case TutorialManager.StateId.BOOM:
				SetAllControlsEnabled(false);
				break;

			case TutorialManager.StateId.COME_TO_ONESELF:
				SetAllControlsEnabled(false);
				break;

			case TutorialManager.StateId.LOW_HEALTH:
				SetAllControlsEnabled(false);
				ChooseFlashControl(MEDKIT);
			    SetArrowTranform(-m_flashingItem.width / 2, -m_flashingItem.height, 270);
		        break;

			case TutorialManager.StateId.SWITCH_WEAPON:
				SetAllControlsEnabled(false);
				ChooseFlashControl(WEAPON_CHANGE);
			    SetArrowTranform(-m_flashingItem.width, m_flashingItem.height, 135);
			    break;
		    	
			case TutorialManager.StateId.SECOND_KILLS:
				SetControlsEnabledByMask(false, Mask(SCOPE) | Mask(AIRSRIKE_02) | Mask(MEDKIT));
				break;

			case TutorialManager.StateId.START_SECOND_MISSION:
				SetAllControlsEnabled(false);
				break;

			case TutorialManager.StateId.CHECK_CUR_WEAPON:
				SetAllControlsEnabled(false);
				break;
		    	
			case TutorialManager.StateId.SWITCH_SCOPE:
				SetAllControlsEnabled(false);
				ChooseFlashControl(WEAPON_CHANGE);
			    SetArrowTranform(-m_flashingItem.width, m_flashingItem.height, 135);
			    break;
		    	
			case TutorialManager.StateId.ZOOM:
				SetAllControlsEnabled(false);
				ChooseFlashControl(SCOPE);
			    SetArrowTranform(m_flashingItem.width, m_flashingItem.height, 45);
			    break;
		    	
			case TutorialManager.StateId.SNIPERS_KILLS:
				SetControlsEnabledByMask(false, Mask(AIRSRIKE_02) | Mask(MEDKIT));
				break;

			case TutorialManager.StateId.AIRSTRIKE_PRESS:
				SetAllControlsEnabled(false);
				ChooseFlashControl(AIRSRIKE_02);
				SetArrowTranform(-m_flashingItem.width / 2, -m_flashingItem.height, 270);
				break;

			case TutorialManager.StateId.START_THIRD_MISSION:
				SetAllControlsEnabled(false);
				break;

			case TutorialManager.StateId.GRENADE_LAUNCHED:
				SetAllControlsEnabled(false);
				ChooseFlashControl(MOVE_AMMO_RIGHT);
				SetControlEnabled(true, MOVE_RIGHT);
				SetArrowTranform(-m_flashingItem.width, 0, 180);
				break;
		}
		// The arrow is shown whenever m_flashingItem is set, and a control chosen in an earlier
		// state stays set until UnlockControls clears it.
		if (m_flashingItem != null)
			arrow.renderer.enabled = true;

		// Restarting the blink timer gives the arrow a full half second visible before its first
		// toggle.
		m_flashTime = 0;
	}

	public void UnlockControls()
	{
		// Every control is enabled again, and then the flashing control's renderer is forced back
		// on before the arrow is hidden and cleared.
		SetAllControlsEnabled(true);
		
		if (m_flashingItem != null)
		{
			m_flashingItem.renderer.enabled = true;
			m_flashingItem = null;
			arrow.renderer.enabled = false;
		}
	}
	
	public void Update()
	{
		if (!TutorialManager.enabled)
			return;
		
		float dt = Realtime.deltaTime;
		if (m_flashingItem != null)
		{
			m_flashTime += dt;
			// Toggling every half second makes one full blink cycle take one second while a
			// control is flashing.
			if (m_flashTime > 0.5f)
			{
				m_flashTime = 0;
				arrow.renderer.enabled = !arrow.renderer.enabled;
			}
		}

		// Event checks run every frame while the tutorial is enabled, whether or not an arrow is
		// flashing.
		TutorialManager.Instance.CheckEvents();	
	}
	
	public void ShowHintPopup(string messageId)
	{
		m_hintPopup.ShowHintPopup(messageId);
	}
	
	public void ShowGesturesPopup()
	{
		if (m_gesturesMenu)
			PopupsManager.instance.RunModalPopup(m_gesturesMenu);
	}
	
	public void HideHintPopup()
	{
		m_hintPopup.HideHintPopup();
	}
	
	/// <summary>
	/// Only a tap closes the hint, and other pointer events are ignored.
	/// </summary>
	public void HintButton_InputDelegate(ref POINTER_INFO ptr)
	{
		POINTER_INFO.INPUT_EVENT evt = ptr.evt;
		switch (evt)
		{
			case POINTER_INFO.INPUT_EVENT.TAP:
				HideHintPopup();
				break;
		}
	}
}
