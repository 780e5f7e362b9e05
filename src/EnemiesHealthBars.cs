/*
 * Each frame casts a ray from the main camera through the screen centre; an enemy hit restarts a
 * countdown and reports its distance to the HUD. While the countdown runs, the enemy gets
 * ShowHealth every frame, and when it ends the HUD hides the bar.
 */
using UnityEngine;

// Activate health bars for enemies that we are looking at
public class EnemiesHealthBars : MonoBehaviour
{
    public float m_healthBarShowDuration;
	
    // Private members
    private Vector3		m_screenCenter;
    private int			m_layerMask;
    private int			m_enemyLayer;
    private RaycastHit	m_hitInfo;
    private Collider	m_enemyCollider;
    private float		m_showTimeLeft;
	
	
	// Private Methods
    private void Start()
    {
        // Get screen center
        m_screenCenter = new Vector3( Screen.width / 2, Screen.height / 2, 0 );
		
        // Get mask
        m_enemyLayer = LayerMask.NameToLayer("Enemy");
        m_layerMask = 0;
        // Collision geometry is in the mask so walls stop the ray before enemies behind them; & 31
        // keeps each shift within 0..31, so a missing layer (NameToLayer returns -1) sets bit 31.
        m_layerMask |= 1 << (LayerMask.NameToLayer("Collision Geometry") & 31);
        m_layerMask |= 1 << (m_enemyLayer & 31);
		
        Debug.Log( "--> " + name );
    }
    
    private void Update()
    {
        if( !HUD_ControlsEventsHandling.Instance )
        {
            return;
        }

        Ray ray = Camera.main.ScreenPointToRay( m_screenCenter );
        if( Physics.Raycast( ray, out m_hitInfo, Mathf.Infinity, m_layerMask )
        && m_hitInfo.transform.gameObject.layer == m_enemyLayer )
        {
            m_enemyCollider = m_hitInfo.collider;
            m_showTimeLeft  = m_healthBarShowDuration;
			
            // Update detected enemy distance
            HUD_ControlsEventsHandling.Instance.SetEnemyDistance( m_hitInfo.distance );
        }

        if( m_showTimeLeft > 0.0f )
        {
            // A destroyed collider compares equal to null in Unity; zeroing the timer makes the
            // decrement below go negative, so the bar is hidden this same frame.
            if( m_enemyCollider == null )
            {
                // Target died
                m_showTimeLeft = 0.0f;
            }
			
            m_showTimeLeft -= Time.deltaTime;
            if( m_showTimeLeft <= 0.0f )
            {
                // Hide enemy health bar
                HUD_ControlsEventsHandling.Instance.HideEnemyHealthBar();
            }
            else
            {
                // Send show health message
                m_enemyCollider.SendMessage( "ShowHealth", SendMessageOptions.DontRequireReceiver );
            }
        }
    }
}
