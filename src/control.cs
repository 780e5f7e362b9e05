/*
 * Contract shared by UI controls: text and collider updates, copying from another control, editor
 * state and transition drawing, and attached custom data.
 */
using UnityEngine;

public interface IControl
{
	// Common properties
	string Text{ get; set; }
	bool IncludeTextInAutoCollider{ get; set; }
	
	// Functions
	void UpdateCollider();
	void Copy(IControl c);
	void Copy(IControl c, ControlCopyFlags flags);
	
	// For scripting
	int DrawPreStateSelectGUI(int selState, bool inspector);
	int DrawPostStateSelectGUI(int selState);
	void DrawPreTransitionUI(int selState, IGUIScriptSelector gui);
	string[] EnumStateElements();
	EZTransitionList GetTransitions(int index);
	EZTransitionList[] Transitions{ get; set; }
	
	// Implementers may have custom data attached to them
	object Data{ get; set; }
}

/// <summary>
/// Bit flags, combined with |; e.g. Appearance | Text is 5. All sets the low sixteen bits, covering
/// every listed flag.
/// </summary>
public enum ControlCopyFlags
{
	Appearance		= 1,
	Sound			= 2,
	Text			= 4,
	Data			= 8,
	State			= 16,
	Transitions		= 32,
	Invocation		= 64,
	Settings		= 128,
	All				= 65535,
}
