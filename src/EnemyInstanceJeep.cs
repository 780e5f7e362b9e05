/*
 * Drives a jeep enemy along a spline built from a chain of navigation nodes. TryToPlace picks
 * random spawn and fire nodes. OnSpawn then walks the navigation links from the spawn node into a
 * list of positions, turns them into a temporary hierarchy of node objects, hands that hierarchy
 * to the child SplineController and starts it moving. State changes go to other components on the
 * same object as DoMove and DoStop messages. OnDead hides the model, waits, then deactivates the
 * enemy and destroys the generated spline objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class EnemyInstanceJeep : EnemyInstance
{
	private const float m_targetDistance = 5.0f;
	
	private NavigationNode m_spawnNode;
	private NavigationNode m_fireNode;
	private NavigationNode m_targetNode;

	private int m_targetNodeID;

	private List<NavigationNode> m_movingPath = new List<NavigationNode>();
	
	enum State
	{
	    None = -1,
	    Moving,
		Stop,
		AtNode,
		AtEnd,
	}
	
	private State m_state;

	//This is for the spline
	private SplineController m_splineController;

	private EnemyTypeDataJeep m_enemyType;
	private NavigationPath m_navigationMesh;

	protected override void SetEnemyType(EnemyTypeData enemyType) {
		m_enemyType = enemyType as EnemyTypeDataJeep;
	}
	
	public override EnemyTypeData GetEnemyType() {
		return m_enemyType;
	}
	
	protected override void SetPath(BasePath path) {
		m_navigationMesh = path as NavigationPath;
	}
	
	public override bool Firing() {
		return false;
	}
	
	public override bool IsDead() {
		return m_behaviour.Dead;
	}
	
	private GameObject m_splineRoot;
	/// <summary>
	/// Counts the spline roots this component has made, so each gets a distinct name, e.g.
	/// JeepSplinePath1 and then JeepSplinePath2.
	/// </summary>
	private int m_numberJeepPath = 0;
	private Vector3[] m_jeepPath;
	/// <summary>
	/// GetJeepPath sets this when its walk comes back to the spawn node; it makes the spline close
	/// and loop instead of running once.
	/// </summary>
	private bool m_loopPath;
	private Vector3 m_gizmoCubeSize = new Vector3(1.0f, 1.0f, 1.0f);
	private Vector3 m_gizmoCubePosition = Vector3.zero;
	
	private EnemyModelJeep m_enemyModelJeep;
	private EnemyBehaviourJeep m_behaviour;
	
	void Start()
	{
		m_splineController = GetComponentInChildren<SplineController>();
		m_splineController.SetOnEndCallback (OnPathEnd);
		
		m_enemyModelJeep = GetComponent<EnemyModelJeep>();
		Debug.Log("EnemyModelJeep = " + (m_enemyModelJeep != null));
		SetState(State.Moving);
	}
	
	void CreateSplinePath(Vector3[] path)
	{
		// A null or empty path leaves the spline controller's current root and settings unchanged.
		if(path != null && path.Length > 0)
		{
			m_numberJeepPath++;			
			m_splineRoot = new GameObject("JeepSplinePath" + m_numberJeepPath);
			
			for (int i = 0; i < path.Length; ++i) 
			{
				string nodeName = "Node" + i;
				GameObject node = new GameObject(nodeName);
				node.transform.position = path[i];
				node.transform.parent = m_splineRoot.transform;
			}

			m_splineController.SplineRoot = m_splineRoot;
			m_splineController.Duration = m_enemyType.m_jeepDrivingTime;
			m_splineController.AutoClose = m_loopPath;
			m_splineController.WrapMode = m_loopPath ? eWrapMode.LOOP : eWrapMode.ONCE;
		}
	}
	
	/// <summary>
	/// Follows each node's first link, but takes the second link when the first leads straight back
	/// to the node just left. It stops after as many steps as the mesh has nodes, or at a node with
	/// no links. The last step is not recorded; it is only checked for a return to spawn. Example:
	/// a three-node ring A→B→C→A walked from A records A, B, C; the third step reaches A, so
	/// m_loopPath is set and the spline closes C back to A.
	/// </summary>
	void GetJeepPath()
	{	
		m_loopPath = false;
		List<Vector3> spawnedPath = new List<Vector3>();
		
		int numNodesCounter = m_navigationMesh.Nodes.Count;
		NavigationNode spawnNode = m_spawnNode;
		
		NavigationNode lastNode = spawnNode;
		NavigationNode finishNode = spawnNode;
		NavigationNode currentNode = spawnNode;
		
		spawnedPath.Add(spawnNode.transform.position);
		
		while (numNodesCounter > 0 && lastNode.LinkedNodes.Count > 0) {
			currentNode = lastNode.LinkedNodes[0];
			
			if(currentNode == finishNode && lastNode.LinkedNodes.Count > 1) {
				currentNode = lastNode.LinkedNodes[1];
			}
			
			if(numNodesCounter > 1) {
				spawnedPath.Add(currentNode.transform.position);
			}
			
			if(currentNode == spawnNode) {
				m_loopPath = true;
			}
			
			finishNode = lastNode;
			
			lastNode = currentNode;
			numNodesCounter--;
		}
		
		m_jeepPath = spawnedPath.ToArray();
	}
	
	void DestroyJeepPath()
	{
		Destroy(m_splineRoot);
		m_splineRoot = null;
	}
	
	/// <summary>
	/// The messages use DontRequireReceiver, so a missing DoMove or DoStop handler is not an error.
	/// AtNode and AtEnd are transient states that immediately switch again to Moving or Stop.
	/// </summary>
	private void SetState(State state) {
		Debug.Log("State = " + state);
		m_state = state;
		switch(m_state)
		{
			case State.Moving:
				SendMessage("DoMove", Vector3.zero, SendMessageOptions.DontRequireReceiver);
			break;

			case State.Stop:
				SendMessage("DoStop", SendMessageOptions.DontRequireReceiver);
			break;

			case State.AtNode:
				OnNode();
			break;
			
			case State.AtEnd:
				OnEnd();
			break;
		}
	}
	
	void OnNode() {
		//Iterate node by node
		MoveToNextNode();
	}
	
	void OnEnd() {
		if (m_loopPath) {
			m_targetNodeID = 0;
			m_targetNode = m_movingPath[m_targetNodeID];
			SetState(State.Moving);
		}
		else {
			SetState(State.Stop);
		}
	}
	
	void MoveToNextNode() {
		m_targetNodeID++;
		m_targetNode = m_movingPath[m_targetNodeID];
		SetState(State.Moving);
	}
	
	/// <summary>
	/// Always reports success. OnSpawn relies on the spawn node chosen here, so this must run
	/// before it.
	/// </summary>
	public override bool TryToPlace()
	{
		m_spawnNode = m_navigationMesh.GetRandomSpawnNode();
		m_fireNode = m_navigationMesh.GetRandomFireNode();
		
		return true;
	}
	
	public override void OnSpawn()
	{
		m_behaviour = GetComponent<EnemyBehaviourJeep>();
		GetJeepPath();
		transform.position = m_spawnNode.transform.position;
		
		m_splineController = GetComponentInChildren<SplineController>();
		CreateSplinePath(m_jeepPath);
		
		m_splineController.SetOnEndCallback (OnPathEnd);
		
		m_splineController.StartMoving();
		
		// Start assigns m_enemyModelJeep, so this sends DoMove only when Start has already run;
		// otherwise Start sends it.
		if(m_enemyModelJeep) {
			SetState(State.Moving);
		}
	}
	
	/// <summary>
	/// Hides the jeep model at once but keeps this object for the given number of seconds before
	/// the manager deactivates it and the spline objects are destroyed.
	/// </summary>
	public void OnDead(float time)
	{
		m_enemyModelJeep.GetJeep().SetActiveRecursively(false);
		StartCoroutine(WaitAndDestroy(time));
	}
	
	private IEnumerator WaitAndDestroy(float time) 
	{
		yield return new WaitForSeconds(time);
		
		EnemiesManager.Instance.DeactivateEnemy(this);
		
		DestroyJeepPath();
	}
	
	public void OnStopCar()
	{
		m_splineController.StopMoving();
		SetState(State.Stop);
	}
	
	void OnDrawGizmos() {
		Gizmos.color = Color.blue;
		Gizmos.DrawCube(m_gizmoCubePosition, m_gizmoCubeSize);
	}
	
	public override NavigationNode GetCurrentNavigationNode() {
		return null;
	}

	public void OnPathEnd()
	{
		// Only Spy-type jeeps report reaching the end; other threat types finish silently.
		switch(m_enemyType.ThreatStatus)
		{
			case EnemyTypeData.ThreatStatusType.Spy:
			{
				GameplayManager.m_Instance.ProcessGameEvent(GameplayManager.GameEvent.CaravanReachedEnd);
				break;
			}
			default:
			break;
		}
	}
}
