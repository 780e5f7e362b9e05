/*
 * Declares shared callback delegates, the keyboard settings passed when requesting text input, and
 * interfaces for controls that accept keyboard text and for targets that can be hit and report
 * head position and health. None of these declarations holds logic of its own.
 */
using UnityEngine;

public delegate void EZValueChangedDelegate(IUIObject obj);
public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public struct KEYBOARD_INFO
{
	public iPhoneKeyboardType 	type;
	public bool					autoCorrect;
	public bool					multiline;
	public bool					secure;
	public bool					alert;
	public int					insert;
}

public delegate void EZKeyboardCommitDelegate(IKeyFocusable control);

public interface IKeyFocusable
{
	string Content{ get; }
	void LostFocus();
	string SetInputText(string inputText, ref int insertPt);
	string GetInputText(ref KEYBOARD_INFO info);
	void Commit();
	void SetCommitDelegate(EZKeyboardCommitDelegate del);
}

public interface IEnemyTarget
{
	void OnHit(HitParametersObject hitParams);
	
	Vector3 GetHeadPosition();
	
	float	GetHealthPercentage();
}
