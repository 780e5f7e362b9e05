/*
 * Enumerations for end-point handling, orientation, Scaleform scaling and wrap modes; each starts
 * explicitly at 0.
 */
using UnityEngine;

public enum eEndPointsMode
{
	AUTO = 0,
	AUTOCLOSED,
	EXPLICIT,
}

public enum eOrientationMode
{
	NODE = 0,
	TANGENT
}

public enum ScaleformScaleMode
{
	NoScale = 0,
	ShowAll,
	ExactFit,
	NoBorder
}

public enum eWrapMode
{
	ONCE = 0,
	LOOP,
}
