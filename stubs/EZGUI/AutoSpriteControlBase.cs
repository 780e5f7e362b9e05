// Stand-in for EZ GUI's controls (POINTER_INFO, IUIObject, AutoSpriteControlBase, UIButton, UIStateToggleBtn, UIProgressBar, EZTransitionList): they keep their state and pass pointer events to their input delegate.
using UnityEngine;

public interface IUIObject
{
}

public class EZTransitionList
{
}

public struct POINTER_INFO
{
	public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP, MOVE, MOVE_OFF, RELEASE_OFF, DRAG }

	public INPUT_EVENT evt;
	public int actionID;
	public Vector3 devicePos;
	public Vector3 origPos;
	public Vector3 inputDelta;
	public IUIObject targetObj;
}

public class AutoSpriteControlBase : AutoSpriteBase, IUIObject
{
	protected bool m_controlIsEnabled = true;
	EZInputDelegate inputDelegate;

	/// <summary>
	/// Replaces the delegate set before.
	/// </summary>
	public void SetInputDelegate(EZInputDelegate del)
	{
		inputDelegate = del;
	}

	/// <summary>
	/// One pointer event on this control (the host's press and release come here): a disabled,
	/// hidden or destroyed control ignores it; otherwise the delegate gets it with targetObj = this.
	/// </summary>
	public virtual void OnInput(ref POINTER_INFO ptr)
	{
		if (deleted || !m_controlIsEnabled || IsHidden())
			return;
		ptr.targetObj = this;
		if (inputDelegate != null)
			inputDelegate(ref ptr);
	}
}

public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE { NORMAL, ACTIVE, DISABLED }

	public bool repeat;
	public POINTER_INFO.INPUT_EVENT whenToInvoke = POINTER_INFO.INPUT_EVENT.TAP;
	public float delay;
	// The script method the scene wires to the button, called by name on whenToInvoke.
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke;

	public CONTROL_STATE controlState { get; private set; }

	public void SetControlState(CONTROL_STATE s)
	{
		controlState = s;
		m_controlIsEnabled = s != CONTROL_STATE.DISABLED;
	}

	public override void OnInput(ref POINTER_INFO ptr)
	{
		if (m_controlIsEnabled && !IsHidden())
		{
			if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
				SetControlState(CONTROL_STATE.ACTIVE);
			else if (ptr.evt != POINTER_INFO.INPUT_EVENT.NO_CHANGE && ptr.evt != POINTER_INFO.INPUT_EVENT.DRAG && ptr.evt != POINTER_INFO.INPUT_EVENT.MOVE)
				SetControlState(CONTROL_STATE.NORMAL);
			if (ptr.evt == whenToInvoke && scriptWithMethodToInvoke != null)
				scriptWithMethodToInvoke.Invoke(methodToInvoke, delay);
		}
		base.OnInput(ref ptr);
	}

	public static UIButton Create(string name, Vector3 pos)
	{
		return Create(name, pos, Quaternion.identity);
	}

	public static UIButton Create(string name, Vector3 pos, Quaternion rotation)
	{
		GameObject go = new GameObject(name);
		go.transform.position = pos;
		go.transform.rotation = rotation;
		return (UIButton)go.AddComponent(typeof(UIButton));
	}
}

public class UIStateToggleBtn : AutoSpriteControlBase
{
	// The script method the scene wires to the toggle, called by name on a tap.
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke;

	public override void OnInput(ref POINTER_INFO ptr)
	{
		if (m_controlIsEnabled && !IsHidden() && ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && scriptWithMethodToInvoke != null)
			scriptWithMethodToInvoke.Invoke(methodToInvoke, 0f);
		base.OnInput(ref ptr);
	}

	// Told of each change of state, as the screen would show it.
	public static System.Action<UIStateToggleBtn> StateChanged;

	public int state { get; private set; }

	public void SetState(int s)
	{
		if (state != s)
		{
			state = s;
			StateChanged?.Invoke(this);
		}
	}
}

public class UIProgressBar : AutoSpriteControlBase
{
	float value;
	// Told of each change of value and of each hiding or showing, as the screen would show it.
	public static System.Action<UIProgressBar> Changed;

	public float Value
	{
		get { return value; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (this.value != v)
			{
				this.value = v;
				Changed?.Invoke(this);
			}
		}
	}

	public override void Hide(bool tf)
	{
		bool was = IsHidden();
		base.Hide(tf);
		if (was != tf)
			Changed?.Invoke(this);
	}
}
