using UnityEngine;

/// <summary>
/// Tank kind; the health and damage values come from the inspector, since no XML loader is defined
/// here.
/// </summary>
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
	/// Adds no components, so a spawned tank gets no behaviour, model or sound from this class.
	/// </summary>
	protected override void InitComponents(GameObject enemy, EnemiesManager em)
	{
		
	}
}
