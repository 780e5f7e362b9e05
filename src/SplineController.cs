using UnityEngine;

/// <summary>
/// Moves this object along a Catmull-Rom spline through the children of SplineRoot, in child order,
/// in Duration seconds, facing the way it moves. ONCE stops on the last node and calls the end
/// callback; LOOP starts over without it. AutoClose joins the last node back to the first.
/// </summary>
public class SplineController : MonoBehaviour
{
	public GameObject SplineRoot;
	public float Duration = 10.0f;
	public eWrapMode WrapMode = eWrapMode.ONCE;
	public bool AutoStart = true;
	public bool AutoClose = false;

	private Vector3[] m_nodes;
	private float m_time;
	private bool m_moving = false;
	private OnEndCallback m_onEndCallback;

	/// <summary>
	/// Starting here rather than in Awake lets the fields be set right after AddComponent.
	/// </summary>
	void Start()
	{
		if (AutoStart)
		{
			StartMoving();
		}
	}

	public void SetOnEndCallback(OnEndCallback callback)
	{
		m_onEndCallback = callback;
	}

	/// <summary>
	/// Takes the node positions as they are now and puts this object on the first one.
	/// </summary>
	public void StartMoving()
	{
		Transform root = SplineRoot.transform;
		m_nodes = new Vector3[root.childCount];
		for (int i = 0; i < m_nodes.Length; i++)
		{
			m_nodes[i] = root.GetChild(i).position;
		}
		m_time = 0.0f;
		m_moving = (m_nodes.Length > 0);
		if (m_moving)
		{
			transform.position = m_nodes[0];
		}
	}

	public void StopMoving()
	{
		m_moving = false;
	}

	void Update()
	{
		if (!m_moving)
		{
			return;
		}
		m_time += Time.deltaTime;
		if (m_time >= Duration)
		{
			if (WrapMode == eWrapMode.LOOP)
			{
				m_time = Mathf.Repeat(m_time, Duration);
			}
			else
			{
				Place(1.0f);
				m_moving = false;
				if (m_onEndCallback != null)
				{
					m_onEndCallback();
				}
				return;
			}
		}
		Place(m_time / Duration);
	}

	/// <summary>
	/// t runs from 0 to 1 over the whole spline; each span between two nodes takes an equal share.
	/// </summary>
	private void Place(float t)
	{
		int spans = AutoClose ? m_nodes.Length : m_nodes.Length - 1;
		Vector3 position = m_nodes[0];
		if (spans > 0)
		{
			float u = t * spans;
			int i = Mathf.Min((int)u, spans - 1);
			u -= i;
			position = Interpolate.CatmullRom(Node(i - 1), Node(i), Node(i + 1), Node(i + 2), u);
		}
		// A step too short to give a direction keeps the last heading.
		Vector3 step = position - transform.position;
		if (step.sqrMagnitude > 1e-8f)
		{
			transform.rotation = Quaternion.LookRotation(step);
		}
		transform.position = position;
	}

	/// <summary>
	/// The ends repeat their own node, unless the spline is closed.
	/// </summary>
	private Vector3 Node(int i)
	{
		int n = m_nodes.Length;
		return AutoClose ? m_nodes[(i + n) % n] : m_nodes[Mathf.Clamp(i, 0, n - 1)];
	}
}
