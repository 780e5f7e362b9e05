/*
 * Draws an aiming laser for a human enemy while its behaviour reports Aiming. onEnemySetState
 * copies the behaviour's remaining state time, and entering Aim starts SEARCH, where the line's
 * end drifts between random points near the player's head. Update counts that time down. At
 * m_timeToAiming left it switches to MOVE_TO_PLAYER and slides onto the head; at m_timeToFlash
 * left it switches to FLASH, which shows a flare, fixes the enemy's shooting position and hides
 * the line. Nothing is drawn unless a line material is assigned, because the line renderer is only
 * created then.
 */
using UnityEngine;

[RequireComponent(typeof(EnemyBehaviourHuman))]
public class EnemyLaserPointer : MonoBehaviour
{
	enum State
	{
		SEARCH,
		MOVE_TO_PLAYER,
		FLASH
	}
	
	public Material m_lineRendererMaterial;

	private LineRenderer m_lineRenderer;
	private EnemyBehaviourHuman m_enemyBehaviour;
	private float m_fullTimeToTarget = 0.0f;
	private float m_enemyFullStateTime = 0.0f;
	
	public float m_startWidth = 0.1f;
	public float m_endWidth = 0.1f;
	public float m_timeToAiming = 2.0f;
	public float m_timeToFlash = 1.0f;
	public float m_flashDuration = 1.0f;
	public float m_maxDeltaX = 2.0f;
	public float m_maxDeltaY = 1.0f;
	
	public float m_minMovingTime = 1.0f;
	public float m_maxMovingTime = 2.0f;
	
	Vector3 m_currentPos;
	Vector3 m_targetPos;
	float m_timeToTarget;
	
	private Vector3 m_startLinePos = Vector3.zero;
	private PlayerModelBehaviour m_playerModelBehaviour;
	
	private EnemyModelHuman m_model;
	private State m_state;

	void Start()
	{
		m_playerModelBehaviour = PlayerBehaviour.m_Instance.getPlayerModelBehaviour ();	
		m_enemyBehaviour = gameObject.GetComponent <EnemyBehaviourHuman>();
		m_model = GetComponent<EnemyModelHuman>();
		if (m_playerModelBehaviour == null)
		{
			Debug.Log ("!!!!!!!!!!!!!!!!!!!!! m_playerModelBehaviour");
		}
		
		if (m_lineRendererMaterial != null) {
			GameObject lineObject = new GameObject("lineRendererObject");
			lineObject.transform.parent = gameObject.transform;
			m_lineRenderer = lineObject.AddComponent<LineRenderer>();
			lineObject.renderer.material = m_lineRendererMaterial;
			
			m_lineRenderer.SetVertexCount(2);
			m_lineRenderer.SetWidth(m_startWidth, m_endWidth);
			
			m_lineRenderer.SetPosition (0, Vector3.zero);
			m_lineRenderer.SetPosition (1, Vector3.zero);
			
			m_startLinePos = m_model.Weapon.position;
			m_currentPos = m_playerModelBehaviour.headCollider.transform.position;
			m_targetPos =  m_currentPos;
			
			m_lineRenderer.gameObject.active = false;
		}
	}

	void setState(State state)
	{
		switch (state) 
		{
			case State.SEARCH:
			{
				if (!m_lineRenderer.gameObject.active)
				{
					m_lineRenderer.gameObject.active = true;
				}
				break;
			}
			case State.MOVE_TO_PLAYER:
			{
				if (!m_lineRenderer.gameObject.active)
				{
					m_lineRenderer.gameObject.active = true;
				}

				// The target is the head position at this moment, and FLASH later passes this same
				// point to fixShootingPosition.
				m_targetPos = m_playerModelBehaviour.headCollider.transform.position;
				m_startLinePos = m_currentPos;

				// The slide is timed to finish as FLASH begins: with 2 s of state left and
				// m_timeToFlash at 1 s, it takes 1 s. If less than m_timeToFlash remains, the time
				// is 0 and the end snaps onto the head in the same Update.
				m_timeToTarget = m_enemyFullStateTime - m_timeToFlash;
				if (m_timeToTarget < 0.0f)
				{
				    m_timeToTarget = 0.0f;
				}
				m_fullTimeToTarget = m_timeToTarget;
				break;
			}
			case State.FLASH:
			{
				LaserFlareManager.Instance.ShowLaserFlare(m_model.Weapon.position, m_flashDuration);
				m_enemyBehaviour.fixShootingPosition(m_targetPos);
				m_lineRenderer.gameObject.active = false;
				
				break;
			}
		}
		
		m_state = state;
	}
	
	void Update() 
	{		
		if (m_lineRenderer != null)
		{
			if (m_enemyBehaviour.Aiming)
			{
				// Both timers fall only while aiming. m_enemyFullStateTime is clamped at zero
				// here, and m_timeToTarget is clamped below when its move runs out.
				m_timeToTarget -= Time.deltaTime;
				m_enemyFullStateTime -= Time.deltaTime;
				
				if (m_enemyFullStateTime <= 0.0f)
				{
					m_enemyFullStateTime = 0.0f;
				}
			
			
				switch (m_state)
				{
					case State.SEARCH:
					{
						if (m_enemyFullStateTime <= m_timeToAiming)
						{
							setState (State.MOVE_TO_PLAYER);
						}
						break;
					}
					case State.MOVE_TO_PLAYER:
					{
						if (m_enemyFullStateTime <= m_timeToFlash)
						{
							setState(State.FLASH);
						}
						break;
					}
					case State.FLASH:
					{
						break;
					}
				}
				
				// When a move finishes, the end lands exactly on its target. In SEARCH a new
				// random target then starts from there, so the line keeps wandering.
				if (m_timeToTarget <= 0.0f)
				{
					m_timeToTarget = 0.0f;
					m_currentPos = m_targetPos;
					if (m_state == State.SEARCH)
					{
						generateRandomTarget();
					}
				}
				else if (m_enemyBehaviour.Aiming)
				{
					// Progress runs from 0 to 1 as m_timeToTarget falls, e.g. 0.5 s left of 2 s
					// gives 0.75. It relies on m_fullTimeToTarget being non-zero, which
					// generateRandomTarget sets from the moving-time range and the slide onto the
					// head sets from its own time.
					m_currentPos = Vector3.Lerp (m_startLinePos, m_targetPos, (m_fullTimeToTarget - m_timeToTarget) / m_fullTimeToTarget);
				}
				
				
				
				
				// The second point lies 10 units beyond m_currentPos along the weapon-to-point
				// direction, so the beam extends past its aim point.
				Vector3 dirrecton = (m_currentPos - m_model.Weapon.position).normalized;
				
				m_lineRenderer.SetPosition(0,  m_model.Weapon.position);			            
				m_lineRenderer.SetPosition(1,  m_currentPos + dirrecton*10);
				
				
			}
			else 
			{
				if (m_lineRenderer.gameObject.active)
				{
					m_lineRenderer.gameObject.active = false;
				}
			}
			
		}
		
		
	}
	
	/// <summary>
	/// Only x and y are offset, by up to ±m_maxDeltaX and ±m_maxDeltaY from the head; z keeps the
	/// previous target's value. Each move gets a random duration between m_minMovingTime and
	/// m_maxMovingTime.
	/// </summary>
	void generateRandomTarget()
	{
		Vector3 playerHeadPos = m_playerModelBehaviour.headCollider.transform.position;
		
		m_startLinePos = m_currentPos;
		
	
		float deltaX = Random.Range(-m_maxDeltaX,m_maxDeltaX);
		float deltaY = Random.Range(-m_maxDeltaY, m_maxDeltaY);
		
		m_targetPos.x = playerHeadPos.x + deltaX;
		m_targetPos.y = playerHeadPos.y + deltaY;
		
		m_fullTimeToTarget = Random.Range (m_minMovingTime, m_maxMovingTime);
		m_timeToTarget = m_fullTimeToTarget;
	}

	/// <summary>
	/// Returns early if the line renderer was never created. Any state other than Aim zeroes the
	/// move timer and hides the line.
	/// </summary>
	void onEnemySetState (EnemyBehaviourHuman.State state)
	{
		if (m_enemyBehaviour == null || m_lineRenderer == null)
		{
		  return;	
		}
		 
		 m_enemyFullStateTime = m_enemyBehaviour.StateTimeLeft;
		 
		 switch (state)
		 {
			case EnemyBehaviourHuman.State.Aim:
			{
				setState(State.SEARCH);
				generateRandomTarget ();
				break;
			}
			default:
			{
				m_timeToTarget = 0.0f;
				if (m_lineRenderer.gameObject.active)
				{
					m_lineRenderer.gameObject.active = false;
				}
				break;
			}	
		}

		

	}

	
	void onEnemyStateExpired(EnemyBehaviourHuman.State state) 
	{
	}
}
