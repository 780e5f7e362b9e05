using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The navigation nodes below this object. The nodes are collected on first use, so the scene may
/// add them after this component.
/// </summary>
public class NavigationPath : BasePath
{
	private List<NavigationNode> m_nodes = null;
	private List<NavigationNode> m_fireNodes = null;
	private List<NavigationNode> m_spawnNodes = null;

	public List<NavigationNode> Nodes { get { CollectNodes(); return m_nodes; } }

	/// <summary>
	/// Their count caps how many enemies of one group the pool holds for this path.
	/// </summary>
	public List<NavigationNode> FireNodes { get { CollectNodes(); return m_fireNodes; } }

	private void CollectNodes()
	{
		if (m_nodes != null)
		{
			return;
		}
		m_nodes = new List<NavigationNode>(GetComponentsInChildren<NavigationNode>());
		m_fireNodes = m_nodes.FindAll(node => node.m_isFireNode);
		m_spawnNodes = m_nodes.FindAll(node => node.m_isSpawnNode);
	}

	/// <summary>
	/// Several enemies may share a spawn node; null when the path has none.
	/// </summary>
	public NavigationNode GetRandomSpawnNode()
	{
		CollectNodes();
		return RandomNode(m_spawnNodes);
	}

	public NavigationNode GetRandomFireNode()
	{
		return GetRandomFireNode(NavigationNode.NodeDistanceType.Any);
	}

	/// <summary>
	/// A free fire node of the given distance, or of any distance when none of it is free; null when
	/// every fire node is held.
	/// </summary>
	public NavigationNode GetRandomFireNode(NavigationNode.NodeDistanceType distance)
	{
		List<NavigationNode> free = FireNodes.FindAll(node => node.Occupant == null && (distance == NavigationNode.NodeDistanceType.Any || node.m_distanceType == distance));
		if (free.Count == 0 && distance != NavigationNode.NodeDistanceType.Any)
		{
			return GetRandomFireNode();
		}
		return RandomNode(free);
	}

	private static NavigationNode RandomNode(List<NavigationNode> nodes)
	{
		if (nodes.Count == 0)
		{
			return null;
		}
		return nodes[Random.Range(0, nodes.Count)];
	}
}
