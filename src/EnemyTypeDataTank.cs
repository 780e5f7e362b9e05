/*
 * Configures tank enemies. It has model data, 100 starting health, the wheeled move type, the
 * VehicleKilled death event, and shot timing and damage values. InitComponents adds behaviour,
 * instance and model components, and gives the model the manager's machine hit-effect prefab.
 */
using UnityEngine;

public class EnemyTypeDataTank : EnemyTypeData
{
    public EnemyModelDataTank m_model = null;

	public float m_timeBetweenShots = 0.1f;
	public float m_shotDamage = 10.0f;

	public EnemyTypeDataTank()
	{
		m_health = 100.0f;
	}

	public override EnemyModelData Model() { return m_model; }

	public override EnemyTypeData.eMoveType MoveType() { return EnemyTypeData.eMoveType.OnWheel; }

	public override GameplayManager.GameEvent DeathEvent() { return GameplayManager.GameEvent.VehicleKilled; }

	public float TimeBetweenShots { get { return m_timeBetweenShots; } }
	public float ShotDamage { get { return m_shotDamage; } }

	/// <summary>
	/// No audio source is added, and there is no AppendFromXML override, so the tank's own fields
	/// are not read from XML.
	/// </summary>
	protected override void InitComponents(GameObject enemy, EnemiesManager em)
	{
		enemy.AddComponent<EnemyBehaviourTank>();
		enemy.AddComponent<EnemyInstanceTank>();
		EnemyModelTank emodel = enemy.AddComponent<EnemyModelTank>();
		emodel.m_modelData = m_model;
		emodel.m_hitEffectObject = em.m_machineHitEffectPrefab;
	}
}
