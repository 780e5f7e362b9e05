using UnityEngine;

public class PixelPerfectCamera : MonoBehaviour
{
	public float worldUnitsPerPixel = 1.0f;		// scaling factor from pixels to world units
	public int referenceWidthPx = 1024;			// the width of the display in pixels at which reference world unit to pixel ratio is supposed to work
	public int referenceHeightPx = 768;			// the height of the display in pixels at which reference world unit to pixel ratio is supposed to work
	public bool autoScale = true;				// auto scale the stage to keep it relatively the same size at all resolutions instead of using the same world unit to pixel ratio regardless of display resolution
	
	private HUD_Placement[] m_trackedPlacements;		// cache HUD_Placements attached to children
	private Vector3[] m_referenceScreenOffsets;			// store the offsets from the reference anchor at the referenceWidthPx and referenceHeightPx
	private float m_referenceWUtoPX;					// store the initial worldUnitsPerPixel as a reference point for auto scaling stage
	
	/// <summary>
	/// CENTER columns and MIDDLE rows are left at 0, the camera centre.
	/// </summary>
	private Vector3 GetReferenceAnchorWorldPoint( HUD_Placement.Anchor anchor ) // convert anchor pixel coords to world points at reference width and height
	{
		float originX = 0;
		float originY = 0;
		switch( anchor )
		{
		case HUD_Placement.Anchor.UPPER_LEFT:
		case HUD_Placement.Anchor.MIDDLE_LEFT:
		case HUD_Placement.Anchor.BOTTOM_LEFT:
			originX = -referenceWidthPx * worldUnitsPerPixel * 0.5f;
			break;
		case HUD_Placement.Anchor.UPPER_RIGHT:
		case HUD_Placement.Anchor.MIDDLE_RIGHT:
		case HUD_Placement.Anchor.BOTTOM_RIGHT:
			originX = referenceWidthPx * worldUnitsPerPixel * 0.5f;
			break;
		}
		switch( anchor )
		{
		case HUD_Placement.Anchor.UPPER_LEFT:
		case HUD_Placement.Anchor.UPPER_CENTER:
		case HUD_Placement.Anchor.UPPER_RIGHT:
			originY = referenceHeightPx * worldUnitsPerPixel * 0.5f;
			break;
		case HUD_Placement.Anchor.BOTTOM_LEFT:
		case HUD_Placement.Anchor.BOTTOM_CENTER:
		case HUD_Placement.Anchor.BOTTOM_RIGHT:
			originY = -referenceHeightPx * worldUnitsPerPixel * 0.5f;
			break;
		}
		return new Vector3( originX, originY, 0 );
	}
	
	private Vector3 GetCurrentAnchorWorldPoint( HUD_Placement.Anchor anchor ) // convert anchor pixel coords to world points at current width and height
	{
		float originX = 0;
		float originY = 0;
		switch( anchor )
		{
			case HUD_Placement.Anchor.UPPER_LEFT:
			case HUD_Placement.Anchor.MIDDLE_LEFT:
			case HUD_Placement.Anchor.BOTTOM_LEFT:
				originX = -camera.pixelWidth * worldUnitsPerPixel * 0.5f;
				break;
			case HUD_Placement.Anchor.UPPER_RIGHT:
			case HUD_Placement.Anchor.MIDDLE_RIGHT:
			case HUD_Placement.Anchor.BOTTOM_RIGHT:
				originX = camera.pixelWidth * worldUnitsPerPixel * 0.5f;
				break;
		}
		switch( anchor )
		{
			case HUD_Placement.Anchor.UPPER_LEFT:
			case HUD_Placement.Anchor.UPPER_CENTER:
			case HUD_Placement.Anchor.UPPER_RIGHT:
				originY = camera.pixelHeight * worldUnitsPerPixel * 0.5f;
				break;
			case HUD_Placement.Anchor.BOTTOM_LEFT:
			case HUD_Placement.Anchor.BOTTOM_CENTER:
			case HUD_Placement.Anchor.BOTTOM_RIGHT:
				originY = -camera.pixelHeight * worldUnitsPerPixel * 0.5f;
				break;
		}
		return new Vector3( originX, originY, 0 );
	}
	
	void Awake()
	{
		// Half the pixel height in world units, so with a ratio of 1 one world unit covers one
		// screen pixel.
		camera.orthographicSize = camera.pixelHeight * worldUnitsPerPixel * 0.5f;	// set the vertical orthographic coverage from the current pixel height in world units
		
		m_trackedPlacements = GetComponentsInChildren<HUD_Placement>(); // get HUD_Placements attached to children
		
		m_referenceScreenOffsets = new Vector3[ m_trackedPlacements.Length ]; // initialize array of global offset vectors, i.e. distance from screen anchor origin
		// Taken before the first update changes worldUnitsPerPixel, so every later rescale starts
		// from the value set in the inspector.
		m_referenceWUtoPX = worldUnitsPerPixel; // copy reference world unit to pixel value, this is the initial size of the object
		for( int i=0; i< m_trackedPlacements.Length; i++ ) // loop trhough all tracked placements to store their offsets from the reference screen at which the world unit to pixel ratio shoulf work, then it will be scaled
		{
			HUD_Placement t = m_trackedPlacements[i];
			// Offset is scaled up by the starting ratio here and divided by the same ratio when
			// placing, so it stays in reference world units whatever the ratio becomes.
			m_referenceScreenOffsets[i] = ( GetReferenceAnchorWorldPoint( t.anchor ) - t.transform.position ) * worldUnitsPerPixel;
		}
		
		UpdateTrackedPlacements(); // update placements after scaling has occurred and offsets have been calculated
	}
	
	private void UpdateTrackedPlacements() // method of updating all placements to match current screen size and scale
	{
		if( autoScale ) // recalculate the world units per pixel scaling if auto scaling is enabled screen resolution
		{
			// Keeps the reference width covering the screen, e.g. ratio 1 at 1024 reference on a
			// 2048 wide screen gives 0.5.
			worldUnitsPerPixel = m_referenceWUtoPX * referenceWidthPx / Screen.width;
		}
		else
		{
			worldUnitsPerPixel = m_referenceWUtoPX;
		}
		
		// Must follow the ratio update, since the anchors below use the same ratio as the camera
		// coverage.
		camera.orthographicSize = camera.pixelHeight * worldUnitsPerPixel * 0.5f;	// set reference world units certical coverage in local orthographic units
		
		for( int i=0; i< m_trackedPlacements.Length; i++ ) // loop through all tracked placements to reposition
		{
			HUD_Placement t = m_trackedPlacements[i];
			// Anchors sit at the current screen edge, so an element keeps its reference distance
			// from that edge at any resolution.
			t.transform.position = GetCurrentAnchorWorldPoint( t.anchor ) - ( m_referenceScreenOffsets[i] / m_referenceWUtoPX );
		}
	}
	
	void Update()
	{
		// Runs every frame so resizing the screen or toggling autoScale moves elements right away.
		UpdateTrackedPlacements();
	}
	
	/// <summary>
	/// Box uses the current ratio, so after autoScale runs it may differ from the inspector size.
	/// </summary>
	void OnDrawGizmos()
	{
		float referenceWidthWU = referenceWidthPx * worldUnitsPerPixel;
		float referenceHeightWU = referenceHeightPx * worldUnitsPerPixel;
		
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube( transform.position, new Vector3( referenceWidthWU, referenceHeightWU, ( referenceWidthWU + referenceHeightWU ) * 0.1f ) ); // outline the reference screen area
	}
}
