/*
 * Stores a chosen screen anchor, one of nine, defaulting to upper left.
 */
using UnityEngine;

public class HUD_Placement : MonoBehaviour {
    public enum Anchor
    {
        UPPER_LEFT, UPPER_CENTER, UPPER_RIGHT,
		MIDDLE_LEFT, MIDDLE_CENTER, MIDDLE_RIGHT,
		BOTTOM_LEFT, BOTTOM_CENTER, BOTTOM_RIGHT
    }
    public Anchor anchor = Anchor.UPPER_LEFT;


    
}
