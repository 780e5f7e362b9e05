using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One point of a navigation path: soldiers spawn on spawn nodes, hold fire nodes (one soldier per
/// node) and run between linked nodes; jeeps drive along the links.
/// </summary>
public class NavigationNode : MonoBehaviour
{
	public enum NodeCoverType
	{
		None,
		Left,
		Right,
		Center
	}

	public enum NodeDistanceType
	{
		Any,
		Near,
		Middle,
		Far
	}

	public NodeCoverType m_coverType = NodeCoverType.Center;
	public NodeDistanceType m_distanceType = NodeDistanceType.Any;
	public bool m_isSpawnNode = false;
	public bool m_isFireNode = true;

	/// <summary>
	/// Links are listed on both ends, so a walker can tell the node it came from.
	/// </summary>
	public List<NavigationNode> m_linkedNodes = new List<NavigationNode>();

	private List<GameObject> m_covers = null;
	private EnemyInstance m_occupant = null;

	public NodeCoverType CoverType { get { return m_coverType; } }
	public List<NavigationNode> LinkedNodes { get { return m_linkedNodes; } }

	/// <summary>
	/// The soldier that holds this node as his target; null while the node is free.
	/// </summary>
	public EnemyInstance Occupant
	{
		get { return m_occupant; }
		set { m_occupant = value; }
	}

	/// <summary>
	/// Case-insensitive; an unknown name gives Any.
	/// </summary>
	public static NodeDistanceType NodeDistanceTypeFromString(string value)
	{
		NodeDistanceType result;
		if (System.Enum.TryParse(value, true, out result))
		{
			return result;
		}
		return NodeDistanceType.Any;
	}

	public void FindAndStoreNearestCovers()
	{
		m_covers = EnemiesCoversController.Instance.GetCoversNearPoint(transform.position, EnemiesManager.Instance.CoverCollectionRange);
	}

	/// <summary>
	/// Evaluated on each call: a destroyed cover object or an exploded EnemyCover no longer counts.
	/// </summary>
	public bool HaveCover()
	{
		if (m_covers == null)
		{
			return false;
		}
		foreach (GameObject cover in m_covers)
		{
			if (cover == null)
			{
				continue;
			}
			EnemyCover enemyCover = cover.GetComponent<EnemyCover>();
			if (enemyCover == null || !enemyCover.Exploded)
			{
				return true;
			}
		}
		return false;
	}
}
