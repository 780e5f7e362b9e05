/*
 * Draws markers around the screen centre pointing toward enemies that were recently hit, recently
 * shot or are throwing a grenade. Start caches the screen centre, one marker rectangle per texture
 * and every EnemyBehaviourHuman child, including inactive ones. Update chooses a marker kind and
 * an angle per enemy into parallel arrays, and OnGUI then rotates the GUI around the centre by
 * each angle and draws that enemy's texture.
 */
using UnityEngine;

public class EnemiesMarkers : MonoBehaviour 
{
    /// <summary>
    /// None means no marker is drawn for that enemy this frame.
    /// </summary>
    enum TextureMarker
    {
        Shoting,
        Hitting,
        Grenade,
        None
    }
	
    public float		showShotMarkerTime = 1.0f;
    public float		showHitMarkerTime  = 2.0f;
    public Texture2D	shotingMarkerTexture = null;
    public Texture2D	hittingMarkerTexture = null;
    public Texture2D    grenadeMarkerTexture = null;

    Vector3 	m_screenCenter;
    Matrix4x4	m_backupMatrix;
    Vector2		m_pivotPoint;
    Rect		m_shotingMarkerRect;
    Rect		m_hittingMarkerRect;
    Rect        m_grenadeMarketRect;

    EnemyBehaviourHuman[]	m_enemies;
    TextureMarker[]			m_textureMarkers;
    float[]					m_markerAngles;
    Transform				m_cameraTransform;
	
    int shotingCircleRadius = 200;
    int hittingCircleRadius = 80;
    int enemyCircleRadius   = 70;
	
    /// <summary>
    /// Centres the rectangle horizontally and places it shotingCircleRadius pixels above the screen
    /// centre in GUI space, whose y grows downward, hence Screen.height minus the centre's y;
    /// rotating around the centre then moves it along a circle. Example: a 1000x600 screen and a
    /// 40x20 texture give x 480, y 600-300-10-200 = 90.
    /// </summary>
    private void FillRectFromTexture(Texture2D texture, ref Rect rect)
    {
        rect.width  = texture.width;
        rect.height = texture.height;
        rect.x = m_screenCenter.x - 0.5f * texture.width;
        rect.y = Screen.height - m_screenCenter.y - 0.5f * texture.height - shotingCircleRadius;
    }
	

    private void Start() 
    {
        // Fill screen center info

        m_screenCenter = new Vector3( Screen.width / 2, Screen.height / 2, 0 );
	
        m_pivotPoint   = new Vector2(  m_screenCenter.x, m_screenCenter.y );
	
        // Fill markers info

        if( shotingMarkerTexture )
            FillRectFromTexture( shotingMarkerTexture, ref m_shotingMarkerRect );

        if( hittingMarkerTexture )
            FillRectFromTexture( hittingMarkerTexture, ref m_hittingMarkerRect );

        if( grenadeMarkerTexture )
            FillRectFromTexture( grenadeMarkerTexture, ref m_grenadeMarketRect );
	
        // Create default inactive markers
		
        // Get all enemies
        m_enemies = GetComponentsInChildren<EnemyBehaviourHuman>(true);
        m_textureMarkers = new TextureMarker[m_enemies.Length];
        m_markerAngles   = new float[m_enemies.Length];
        for( int i = 0; i < m_textureMarkers.Length; ++i )
        {
            m_textureMarkers[i] = TextureMarker.None;
            m_markerAngles[i] = 0;
        }
		
        // Camera holder
        m_cameraTransform = Camera.main.transform;
    }

    private void Update() 
    {
        EnemyDetect();
    }

    private void EnemyDetect()
    {
        // direction from the camera's forward vector
        Vector3 camForward = m_cameraTransform.forward;
        // Camera forward and position are flattened to the ground plane for the near-centre and
        // grenade cases.
        camForward.y = 0;
        Vector3 camPos = m_cameraTransform.position;
        camPos.y = 0;

        // Go through all enemies
        for( int i = 0; i < m_enemies.Length; ++i )
        {
            EnemyBehaviourHuman enemy = m_enemies[i];

            // Initial
            m_textureMarkers[i] = TextureMarker.None;

            // Unity's bool conversion is false for a destroyed object, so destroyed and disabled
            // enemies keep the None marker.
            if( !enemy || !enemy.enabled )
                continue;

            bool displayMarker = false;

            // See if this enemy has been entered hitting mode
            if( enemy.getTimeFromLastHit() <= showHitMarkerTime )
            {
                m_textureMarkers[i] = hittingMarkerTexture ? TextureMarker.Hitting : TextureMarker.None;
                displayMarker = true;
            }
            // See if this enemy has been shooting recently
            else if( enemy.getTimeFromLastShot() <= showShotMarkerTime )
            {
                m_textureMarkers[i] = shotingMarkerTexture ? TextureMarker.Shoting : TextureMarker.None;
                displayMarker = true;
            }
            
            // See if this enemy is throwing a grenade
            if( enemy.Throwing && (enemy.IsPlayerChangerPosition() == false) )
            {
                m_textureMarkers[i] = grenadeMarkerTexture ? TextureMarker.Grenade : TextureMarker.None;
            }

            // Get direction to the enemy
            if( displayMarker == true )
            { 
                Vector3 enemyPos = enemy.transform.position;
                enemyPos.y += 1.0f;

                // Calculate screen position for this point
                Vector3 screenPoint = Camera.main.WorldToScreenPoint( enemyPos );
                screenPoint.z = 0;

                // Calculate vector direction from screen center to this point
                Vector3 enemyScreenDir = screenPoint - m_screenCenter;

                float angle = 0.0f;
                // Example for enemyCircleRadius 70: a screen offset of (100, 0) lies outside;
                // Angle to up is 90 and Cross(dir, up).z equals dir.x = 100, so the stored angle
                // is -90, and OnGUI rotates by +90, carrying the marker from the top of the circle
                // to the right.
                if( enemyScreenDir.sqrMagnitude > enemyCircleRadius * enemyCircleRadius )
                {
                    // Outside of the screen center circle
				
                    Vector3 crossPr = Vector3.Cross( enemyScreenDir, Vector3.up );

                    angle = Vector3.Angle( enemyScreenDir, Vector3.up );
                    if( crossPr.z > 0 )
                        angle = -angle;


                }
                else
                {
                    // Inside of the screen center circle - dirrection will be from the core direction
                    enemyPos.y = 0;
                    // Too close to the centre for a stable screen direction, so the sign comes
                    // from the horizontal world offset against the camera's forward: an enemy to
                    // the right gives Cross(...).y < 0 and -90, matching the screen case, and one
                    // behind gives 180, pointing down.
                    enemyScreenDir = enemyPos - camPos;


                    Vector3 crossPr = Vector3.Cross( enemyScreenDir, camForward );

                    angle = Vector3.Angle( enemyScreenDir, camForward );
                    if( crossPr.y < 0 )
                        angle = -angle;


                }
                m_markerAngles[i] = angle;	
            }
            
            // Always track throwing grenading
            if( enemy.Throwing )
            { 
                Vector3 enemyPos = enemy.transform.position;
                enemyPos.y += 1.0f;

                // Calculate screen position for this point
                Vector3 screenPoint = Camera.main.WorldToScreenPoint( enemyPos );
                screenPoint.z = 0;

                // Calculate vector direction from screen center to this point
                Vector3 enemyScreenDir = screenPoint - m_screenCenter;

                float angle = 0.0f;

                // The screen-space direction computed above is replaced; grenade throwers always
                // use the world-plane angle, which also covers a grenade marker set without
                // displayMarker.
                enemyPos.y = 0;
                enemyScreenDir = enemyPos - camPos;


                Vector3 crossPr = Vector3.Cross( enemyScreenDir, camForward );

                angle = Vector3.Angle( enemyScreenDir, camForward );
                if( crossPr.y < 0 )
                        angle = -angle;

                m_markerAngles[i] = angle;	
            }
        }
    }

    private void OnGUI()
    {
        // Drawing stops only when the HUD exists and is disabled; with no HUD, markers still draw.
        if( HUD_ControlsEventsHandling.Instance != null && !HUD_ControlsEventsHandling.Instance.enabled )
        {
            return;
        }

        // Draw all enemies markers
        m_backupMatrix = GUI.matrix;
        for( int i = 0; i < m_textureMarkers.Length; ++i )
        {
            if( m_textureMarkers[i] != TextureMarker.None )
            {
                float angle = -m_markerAngles[i];
				
                // Rotate
                GUIUtility.RotateAroundPivot( angle, m_pivotPoint );
				
                // Draw respective texture
                if( m_textureMarkers[i] == TextureMarker.Shoting )
                {
                    GUI.DrawTexture( m_shotingMarkerRect, shotingMarkerTexture ); 
                }
                else if( m_textureMarkers[i] == TextureMarker.Hitting )
                {
                    GUI.DrawTexture( m_hittingMarkerRect, hittingMarkerTexture ); 
                }
                else if( m_textureMarkers[i] == TextureMarker.Grenade )
                {
                    GUI.DrawTexture( m_grenadeMarketRect, grenadeMarkerTexture ); 
                }

                // Reset matrix back
                GUI.matrix = m_backupMatrix;
            }
        }
    }
}
