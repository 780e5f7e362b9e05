/*
 * Splits a flying projectile into several after a delay. Start schedules the split, which spawns
 * m_projectilesCount objects at this object's pose with its current velocity. The original object
 * is then destroyed, even when nothing was spawned.
 */
using UnityEngine;
using System.Collections;

public class WeaponMultipleWarhead : MonoBehaviour
{
	public GameObject m_newPrimaryProjectilePrefab;
	public GameObject m_newSecondaryProjectilePrefab;
	public float m_timeBeforeSeparating = 0.5f;
	public int m_projectilesCount = 3;	
	public float m_minVelosity = 1.0f;	
	public float m_maxVelosity = 3.0f;	
	
	void Start () 
	{
		StartCoroutine( enableColliderAfterTime() );
	}

	IEnumerator enableColliderAfterTime()
	{
		yield return new WaitForSeconds( m_timeBeforeSeparating );
		createNewProjectiles();
	}

	private void createNewProjectiles()
	{
		int projectilesLayer = LayerMask.NameToLayer("Projectiles");

		if ( m_newPrimaryProjectilePrefab )
		{
			for( int i = 0; i < m_projectilesCount; i++)
			{
				GameObject curPrefab = m_newPrimaryProjectilePrefab;
				// Index 0 always uses the primary prefab. Later indices use the secondary prefab
				// when one is set, otherwise the primary.
				if ( i != 0 )
				{
					if( m_newSecondaryProjectilePrefab != null )
						curPrefab = m_newSecondaryProjectilePrefab;
				}
				GameObject projectileObject = (GameObject)Instantiate( curPrefab, transform.position, transform.rotation );
				projectileObject.layer = projectilesLayer;
				projectileObject.rigidbody.velocity = this.rigidbody.velocity;
				
				// This global setting stops objects on the Projectiles layer from colliding with
				// each other, so the new pieces do not hit one another.
				Physics.IgnoreLayerCollision(projectilesLayer, projectilesLayer, true);
				
				float minVelocity = m_minVelosity;
				float maxVelocity = m_maxVelosity;
				// The first piece keeps the parent's path. Each of the others gets a sideways
				// velocity change in x and z: each axis is a random size in [min, max] with a
				// random sign, for example 2.1 and -1.4.
				if ( i == 0 )
				{
					minVelocity = 0.0f;
					maxVelocity = 0.0f;
				}
				projectileObject.rigidbody.AddForce( Random.Range( minVelocity, maxVelocity ) * ( Random.Range( 0.0f, 1.0f ) >= 0.5f ? 1 : -1 ), 0, Random.Range( minVelocity, maxVelocity ) * ( Random.Range( 0.0f, 1.0f ) >= 0.5f ? 1 : -1 ), ForceMode.VelocityChange );
			}
		}

		DestroyObject( this.gameObject );
	}
}
