using UnityEngine;
using System.Xml;
using System.Globalization;

/// <summary>
/// Base of every enemy kind: the asset under Enemy/Type that a wave group names. It builds the pooled
/// enemy object and reports each death to the gameplay manager.
/// </summary>
public abstract class EnemyTypeData : ScriptableObject
{
	public enum ThreatStatusType
	{
		General,
		Civilian,
		Spy,
		Sniper,
		Rocketeer,
		Boss
	}

	public enum eMoveType
	{
		OnFoot,
		OnWheel,
		Flying
	}

	public ThreatStatusType m_threatStatus = ThreatStatusType.General;
	public float m_health;
	public BulletTrailsManager.ETrailType m_trailType;

	public float Health { get { return m_health; } }
	public ThreatStatusType ThreatStatus { get { return m_threatStatus; } }
	/// <summary>
	/// A Spy is not a civilian: he counts for the wave switch and needs a firing ticket.
	/// </summary>
	public bool IsCivilian { get { return m_threatStatus == ThreatStatusType.Civilian; } }
	public BulletTrailsManager.ETrailType TrailType { get { return m_trailType; } }

	public abstract EnemyModelData Model();
	public abstract eMoveType MoveType();
	public abstract GameplayManager.GameEvent DeathEvent();
	protected abstract void InitComponents(GameObject enemy, EnemiesManager em);

	/// <summary>
	/// The object takes the asset's name, which the pool matches when it frees obsolete enemies. The
	/// enemies.xml values are applied first, since InitComponents reads some of them.
	/// </summary>
	public GameObject Create(EnemiesManager em)
	{
		GameObject enemy = new GameObject(name);

		XmlNode node = em.GetDataXmlNode(name);
		if (node != null)
		{
			AppendFromXML(node);
		}

		InitComponents(enemy, em);

		EnemyModel model = enemy.GetComponent<EnemyModel>();
		if (model != null)
		{
			model.Instantiate(m_threatStatus);
		}
		EnemyBehaviour behaviour = enemy.GetComponent<EnemyBehaviour>();
		if (behaviour != null)
		{
			behaviour.Instantiate();
		}
		return enemy;
	}

	/// <summary>
	/// One event per death: a civilian fails the mission, a boss wins it, any other kind reports its
	/// own kill event.
	/// </summary>
	public void ProcessDeath()
	{
		GameplayManager.GameEvent gameEvent = DeathEvent();
		if (m_threatStatus == ThreatStatusType.Civilian)
		{
			gameEvent = GameplayManager.GameEvent.CivilianKilled;
		}
		else if (m_threatStatus == ThreatStatusType.Boss)
		{
			gameEvent = GameplayManager.GameEvent.BossKilled;
		}
		GameplayManager.m_Instance.ProcessGameEvent(gameEvent);
	}

	protected virtual void AppendFromXML(XmlNode node)
	{
		AppendAttributeFloat(node, "health", ref m_health);
	}

	/// <summary>
	/// A missing attribute keeps the current value; numbers use the invariant culture.
	/// </summary>
	protected static void AppendAttributeFloat(XmlNode node, string attrName, ref float param)
	{
		XmlAttribute attr = node.Attributes[attrName];
		if (attr != null)
		{
			param = float.Parse(attr.Value, CultureInfo.InvariantCulture);
		}
	}

	protected static void AppendAttributeInt(XmlNode node, string attrName, ref int param)
	{
		XmlAttribute attr = node.Attributes[attrName];
		if (attr != null)
		{
			param = int.Parse(attr.Value, CultureInfo.InvariantCulture);
		}
	}

	protected static void AppendAttributeBool(XmlNode node, string attrName, ref bool param)
	{
		XmlAttribute attr = node.Attributes[attrName];
		if (attr != null)
		{
			param = bool.Parse(attr.Value);
		}
	}
}
