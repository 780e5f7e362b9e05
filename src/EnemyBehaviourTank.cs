/*
 * Runs a tank enemy that alternates between flying and shooting at the player, and records a
 * single kill when its health runs out. Update drives a timer state machine: 10 seconds of Flying,
 * then Firing, which makes up to 10 shot attempts spaced by the type's shot interval, then back to
 * Flying. OnInstantiate must run before any shot, because it sets the player transform, layer
 * masks and reused hit object. OnSpawn must run before Update, because it loads the type data and
 * starts the first state.
 */
using UnityEngine;

public class EnemyBehaviourTank : EnemyBehaviour, IEnemyTarget {
	
	public float m_speed = 4.0f;
	
	private float m_health;
	private float m_healthTotal;
	private EnemyTypeDataTank m_enemyType;
	private enum State {
		Flying,
		Firing,
		Dying,
	}
	private float m_timeBeforeBurst = 0.0f;
	private float m_timeBeforeShot = 0.0f;
	private int m_shotsCount = 0;
	private Transform m_playerTransform;
	private int m_collisionGeometryMask;
	private int m_collisionPlayerMask;
	private HitParametersObject m_hitParams;
	private State m_state;
	public bool Dead {
		get {
			return (m_state == State.Dying);
		}
	}
	
	
	public override void OnInstantiate() {
		PlayerModelBehaviour playerModel = FindObjectOfType( typeof( PlayerModelBehaviour ) ) as PlayerModelBehaviour;
		m_playerTransform = playerModel.GetModelTransform();
		m_collisionGeometryMask = 1 << LayerMask.NameToLayer("Collision Geometry");
		m_collisionPlayerMask = 1 << LayerMask.NameToLayer("Player");
		m_hitParams = ScriptableObject.CreateInstance<HitParametersObject>();
	}



	public void OnSpawn() {
		m_enemyType = GetComponent<EnemyInstanceTank>().GetEnemyType() as EnemyTypeDataTank;
		// Both fields start at the type's health, so GetHealthPercentage begins at 1.
		m_health = m_healthTotal = m_enemyType.Health;
		SetState( State.Flying );
	}

	/// <summary>
	/// Only Flying and Firing reset timers here. OnHit sets Dying directly, and Update has no case
	/// for Dying, so a dying tank stops acting.
	/// </summary>
	void SetState( State state ) {
		m_state = state;
		switch( m_state ) {
		case State.Flying:
			m_timeBeforeBurst = 10;
			break;
		case State.Firing:
			// A zero delay makes the first shot fire on the first Firing frame.
			m_timeBeforeShot = 0;
			m_shotsCount = 10;
			break;
		}
	}
	
	void Update () {
		switch( m_state ) {
		case State.Flying:
			{
				m_timeBeforeBurst -= Time.deltaTime;
				if( m_timeBeforeBurst <= 0.0f ) {
					SetState( State.Firing );
				}
			}
			break;
		case State.Firing:
			{
				m_timeBeforeShot -= Time.deltaTime;
				if( m_timeBeforeShot <= 0.0f ) {
					Shoot();
					m_timeBeforeShot = m_enemyType.TimeBetweenShots;
					// The count drops after every attempt, even one that Shoot cut short, so a
					// burst is always 10 attempts.
					if( --m_shotsCount <= 0 ) {
						SetState( State.Flying );
					}
				}
			}
			break;
		}
	}
	
	
	void Shoot() {
		Vector3 from = transform.position;
		Vector3 to = m_playerTransform.position;
		// Aims one unit above the model's origin.
		to.y += 1;
		// Only geometry between the tank and the player blocks the shot.
		if( Physics.Raycast( from, to - from, ( to - from ).magnitude, m_collisionGeometryMask ) ) {
			return;
		}
		RaycastHit hit;
		// This second cast is unbounded and sees only the Player layer; its hit supplies the data
		// passed on with the damage.
		if( !Physics.Raycast( from, to - from, out hit, Mathf.Infinity, m_collisionPlayerMask ) ) {
			return;
		}
		BulletTrailsManager.Instance.Shoot( m_enemyType.TrailType, from, to );
		m_hitParams.m_weaponType	= WeaponParameters.WeaponType.Gun;
		m_hitParams.m_damage		= m_enemyType.ShotDamage;
		m_hitParams.m_hit			= hit;
		PlayerBehaviour.m_Instance.onHit( m_hitParams );
		// The struck transform is sent the same hit as well; it need not have a receiver.
		m_hitParams.m_hit.transform.SendMessage( "onHit", m_hitParams, SendMessageOptions.DontRequireReceiver );
	}
	
	public void OnHit( HitParametersObject hitParams ) {
		m_health -= hitParams.m_damage;
		// The Dying check ensures that later hits which push health further below zero do not
		// count the kill again.
		if( m_health <= 0.0f && m_state != State.Dying ) {
			m_state = State.Dying;
			GameStatistics.addValue("kills");
			GameStatistics.addKillByWeapon( hitParams.m_weaponType );
			if (m_enemyType.ThreatStatus == EnemyTypeData.ThreatStatusType.Boss) {
				GameStatistics.addValue("bosses_kills");
			}
			SendMessage( "OnDead", SendMessageOptions.DontRequireReceiver );
			m_enemyType.ProcessDeath();
		}
	}
	public Vector3 GetHeadPosition() {
		return transform.position;
	}
	public float GetHealthPercentage() {
		return m_health / m_healthTotal;
	}
}
