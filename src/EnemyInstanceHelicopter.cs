/*
 * Helicopter enemy with no navigation of its own: each frame it copies the pose of its animated
 * path. On death or flying away, it deactivates itself with the manager and gives the path a final
 * animation. Set must come before OnSpawn, which starts the path animation.
 */
using UnityEngine;

public class EnemyInstanceHelicopter : EnemyInstance
{
	private EnemyTypeDataHelicopter m_enemyType;
	private AnimatedPath m_animatedPath;
	private EnemyBehaviourHelicopter m_behaviour;
	
	protected override void SetEnemyType( EnemyTypeData enemyType ){
		m_enemyType = enemyType as EnemyTypeDataHelicopter;
	}
    public override EnemyTypeData GetEnemyType()
    {
		return m_enemyType;
    }
	protected override void SetPath( BasePath path ){
		m_animatedPath = path as AnimatedPath;
	}
	public override bool Firing(){ return false; }
	/// <summary>
	/// The behaviour is fetched in OnSpawn, so this is only valid after spawning.
	/// </summary>
	public override bool IsDead(){ return m_behaviour.Dead; }
	public override bool TryToPlace(){ return true;	}
	public override void OnSpawn(){
		m_behaviour = GetComponent<EnemyBehaviourHelicopter>();
		m_animatedPath.StartAnimation();
		// Calling Update here snaps the helicopter onto the path's pose at once, instead of
		// waiting for the next frame.
		Update();
	}
	public override NavigationNode GetCurrentNavigationNode(){ return null; }
	
	public void OnDead( GameObject destroyedModel ){
		EnemiesManager.Instance.DeactivateEnemy(this);
		m_animatedPath.StartDeathAnimation(destroyedModel, EnemiesManager.Data.HelicopterExplosionPrefab);
	}
	public void OnFlyAway( GameObject helicopter ){
		EnemiesManager.Instance.DeactivateEnemy(this);
		m_animatedPath.StartFlyAwayAnimation(helicopter);
	}


	
	void Update(){
		transform.position = m_animatedPath.AnimatedTransform.position;
		transform.rotation = m_animatedPath.AnimatedTransform.rotation;
	}
}
