/*
 * Moves a tank enemy by mirroring the pose of a transform that an AnimatedPath animates. Update
 * copies that transform's position and rotation onto this object every frame. OnSpawn starts the
 * animation and calls Update once, so the tank sits on the path before the next frame. OnDead
 * hands the tank back to the enemies manager immediately.
 */
using UnityEngine;


public class EnemyInstanceTank : EnemyInstance
{
	private EnemyTypeDataTank m_enemyType;
	
	private AnimatedPath m_animatedPath;
	private EnemyBehaviourTank m_behaviour;
	protected override void SetEnemyType(EnemyTypeData enemyType) {
		m_enemyType = enemyType as EnemyTypeDataTank;
	}
	
	public override EnemyTypeData GetEnemyType() {
		return m_enemyType;
	}
	
	protected override void SetPath(BasePath path) {
		m_animatedPath = path as AnimatedPath;
	}
	
	public override bool Firing() {
		return false;
	}
	
	public override bool IsDead() {
		return m_behaviour.Dead;
	}
	
	void Awake() {
		m_behaviour = GetComponent<EnemyBehaviourTank>();
	}
	
	public override bool TryToPlace() {
		return true;
	}
	
	public override void OnSpawn() {
		m_animatedPath.StartAnimation();
		Update();
	}
	
	public override NavigationNode GetCurrentNavigationNode() {
		return null;
	}
	
	public void OnDead() {
		EnemiesManager.Instance.DeactivateEnemy(this);
	}

	private void Update() {
		transform.position = m_animatedPath.AnimatedTransform.position;
		transform.rotation = m_animatedPath.AnimatedTransform.rotation;
	}
}
