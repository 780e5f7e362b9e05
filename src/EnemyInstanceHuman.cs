using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Soldier on a navigation path: he appears on a spawn node and runs along the links to the fire
/// node he holds, then takes cover or fires. The behaviour runs the states; this class says where
/// to go and when.
/// </summary>
public class EnemyInstanceHuman : EnemyInstance
{
	private EnemyTypeDataHuman m_enemyType;
	private NavigationPath m_navigationPath;
	private EnemyBehaviourHuman m_behaviour;

	private NavigationNode m_spawnNode;
	private NavigationNode m_targetNode;
	private NavigationNode m_currentNode;
	private NavigationNode m_nextNode;
	private List<NavigationNode> m_route = new List<NavigationNode>();
	private Vector3 m_runDirection;
	private float m_timeAtNode;
	private bool m_deactivate;

	protected override void SetEnemyType(EnemyTypeData enemyType)
	{
		m_enemyType = enemyType as EnemyTypeDataHuman;
	}

	public override EnemyTypeData GetEnemyType()
	{
		return m_enemyType;
	}

	protected override void SetPath(BasePath path)
	{
		m_navigationPath = path as NavigationPath;
	}

	public override bool Firing()
	{
		return m_behaviour.Firing;
	}

	public override bool IsDead()
	{
		return m_behaviour.Dead;
	}

	/// <summary>
	/// The type data adds the behaviour before this component.
	/// </summary>
	void Awake()
	{
		m_behaviour = GetComponent<EnemyBehaviourHuman>();
	}

	/// <summary>
	/// Holds a free fire node, preferably of the type's target distance; fails while the path has no
	/// spawn node or no free fire node.
	/// </summary>
	public override bool TryToPlace()
	{
		m_spawnNode = m_navigationPath.GetRandomSpawnNode();
		NavigationNode target = m_navigationPath.GetRandomFireNode(m_enemyType.TargetDistance);
		if (m_spawnNode == null || target == null)
		{
			return false;
		}
		SetTarget(target);
		return true;
	}

	/// <summary>
	/// Runs after the behaviour's OnSpawn, which has set the Spawn state.
	/// </summary>
	public override void OnSpawn()
	{
		m_deactivate = false;
		transform.position = m_spawnNode.transform.position;
		m_currentNode = m_spawnNode;
		m_nextNode = null;
		m_timeAtNode = 0.0f;
		FindRoute(m_targetNode);
		m_behaviour.DoRotateToFacePlayer();
	}

	/// <summary>
	/// The last node reached; it stays set while running, so the cover states always find one.
	/// </summary>
	public override NavigationNode GetCurrentNavigationNode()
	{
		return m_currentNode;
	}

	/// <summary>
	/// True when the soldier runs to another fire node or takes cover; false lets the behaviour go
	/// back to the state the wound interrupted.
	/// </summary>
	public bool ActionAfterWound()
	{
		if (m_enemyType.RunWhenWounded && MoveToNewFireNode())
		{
			return true;
		}
		if (m_enemyType.CoverWhenWounded && m_enemyType.AllowCovers && m_currentNode.HaveCover())
		{
			m_behaviour.CoverEnter();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Sent by the behaviour once the body has lain long enough. The model gets the same message
	/// after this component, so the enemy goes back to the pool in LateUpdate.
	/// </summary>
	void OnDead()
	{
		ReleaseTarget();
		m_deactivate = true;
	}

	void LateUpdate()
	{
		if (m_deactivate)
		{
			m_deactivate = false;
			EnemiesManager.Instance.DeactivateEnemy(this);
		}
	}

	void Update()
	{
		if (m_behaviour.Dead)
		{
			return;
		}
		if (m_nextNode != null)
		{
			// The behaviour runs on past the node, so arrival is checked here, along the run
			// direction: within one step, or already beyond it.
			if (Vector3.Dot(m_nextNode.transform.position - transform.position, m_runDirection) <= m_enemyType.RunSpeed * Time.deltaTime)
			{
				OnNodeReached();
			}
			return;
		}
		m_timeAtNode += Time.deltaTime;
		// Moves start only from Check, so a burst, a throw or a cover cycle is never cut short.
		if (!m_behaviour.Checking)
		{
			return;
		}
		if (m_route.Count > 0)
		{
			RunToNextNode();
		}
		else if (m_enemyType.ChangePositions && m_timeAtNode >= m_enemyType.ChangePositionsTime)
		{
			MoveToNewFireNode();
		}
	}

	private void OnNodeReached()
	{
		transform.position = m_nextNode.transform.position;
		m_currentNode = m_nextNode;
		m_nextNode = null;
		m_timeAtNode = 0.0f;
		if (m_route.Count > 0)
		{
			if (m_enemyType.ShootDuringPassPoints)
			{
				m_behaviour.Fire();
			}
			else
			{
				RunToNextNode();
			}
			return;
		}
		// A spy who gets through to the end of his route fails the mission.
		if (m_enemyType.ThreatStatus == EnemyTypeData.ThreatStatusType.Spy)
		{
			GameplayManager.m_Instance.ProcessGameEvent(GameplayManager.GameEvent.SpyReachedEnd);
		}
		if (m_enemyType.AllowCovers && m_currentNode.HaveCover())
		{
			m_behaviour.CoverEnter();
		}
		else
		{
			m_behaviour.Fire();
		}
	}

	/// <summary>
	/// A running soldier does not shoot, so he gives his firing ticket back.
	/// </summary>
	private void RunToNextNode()
	{
		m_nextNode = m_route[0];
		m_route.RemoveAt(0);
		m_runDirection = (m_nextNode.transform.position - transform.position).normalized;
		EnemiesManager.Instance.UnregisterFiringTicket(this);
		m_behaviour.RunTo(m_nextNode.transform.position);
	}

	/// <summary>
	/// False when no other fire node is free or the new one is where he stands.
	/// </summary>
	private bool MoveToNewFireNode()
	{
		m_timeAtNode = 0.0f;
		NavigationNode target = m_navigationPath.GetRandomFireNode(m_enemyType.TargetDistance);
		if (target == null)
		{
			return false;
		}
		SetTarget(target);
		FindRoute(target);
		if (m_route.Count == 0)
		{
			return false;
		}
		RunToNextNode();
		return true;
	}

	/// <summary>
	/// Shortest route over the links from the current node, the current node excluded; straight to
	/// the target when no links lead there.
	/// </summary>
	private void FindRoute(NavigationNode target)
	{
		Dictionary<NavigationNode, NavigationNode> cameFrom = new Dictionary<NavigationNode, NavigationNode>();
		Queue<NavigationNode> queue = new Queue<NavigationNode>();
		cameFrom[m_currentNode] = null;
		queue.Enqueue(m_currentNode);
		while (queue.Count > 0 && !cameFrom.ContainsKey(target))
		{
			NavigationNode node = queue.Dequeue();
			foreach (NavigationNode linked in node.LinkedNodes)
			{
				if (linked != null && !cameFrom.ContainsKey(linked))
				{
					cameFrom[linked] = node;
					queue.Enqueue(linked);
				}
			}
		}
		m_route.Clear();
		if (!cameFrom.ContainsKey(target))
		{
			m_route.Add(target);
			return;
		}
		for (NavigationNode node = target; node != m_currentNode; node = cameFrom[node])
		{
			m_route.Insert(0, node);
		}
	}

	private void SetTarget(NavigationNode target)
	{
		ReleaseTarget();
		m_targetNode = target;
		m_targetNode.Occupant = this;
	}

	private void ReleaseTarget()
	{
		if (m_targetNode != null && m_targetNode.Occupant == this)
		{
			m_targetNode.Occupant = null;
		}
		m_targetNode = null;
	}
}
