/*
 * Collects the cover objects enemies can use and answers range queries over them. Awake registers
 * the singleton, keeps childless children as empty spawn spots and registers covers already built
 * under the other children. Start fills random spots with prefabs from the mission's cover data,
 * using each spot once. Every NavigationNode then recomputes its nearest covers so the spawned
 * ones are included.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemiesCoversController : MonoBehaviour {
	private static EnemiesCoversController s_instance;

	private List<GameObject> m_covers = new List<GameObject>();
	private List<Vector3> m_coversPos = new List<Vector3>();
	private List<GameObject> m_coversDummies=new List<GameObject>();

	public static EnemiesCoversController Instance
	{
		get
		{
			return s_instance;
		}
	}

	public GameObject[] Covers
	{ 
		get
		{
			// Returns a new array, so callers cannot change the registered list.
			return m_covers.ToArray();
		}
	}

	void Awake () {
		s_instance = this;

		for(int i=0;i<transform.childCount;i++)
		{
			// A child with no children of its own is an empty placement spot; any other child is
			// searched for a pre-built cover.
			if(transform.GetChild(i).childCount==0)
				m_coversDummies.Add(transform.GetChild(i).gameObject);
			else
			{
				EnemyCover cover=transform.GetChild(i).GetComponentInChildren<EnemyCover>();
				if(cover!=null)
					addCover(cover.gameObject);
			}
		}
	}
	
	void Start()
	{
		List<CoverData> covers=new List<CoverData>();
		if(SessionData.instance.missionData!=null)
		{
			covers=SessionData.instance.missionData.covers;
		}
		int groupNumber=0;
		foreach(CoverData cover in covers)
		{
			if(m_coversDummies.Count<=0)
				break;
			int count=cover.count;
			
			GameObject group=new GameObject(cover.assetName+"Group "+groupNumber);
			group.transform.parent=gameObject.transform;
			groupNumber++;
			GameObject coverObject=Resources.Load(cover.assetName) as GameObject;
			if(coverObject!=null)
			{
				for(int i=0;i<count;i++)
				{
					if(m_coversDummies.Count<=0)
						break;
					// Each chosen spot is removed after use, so it gets at most one cover, and a
					// group stops early when spots run out.
					int random=Random.Range(0,m_coversDummies.Count);
					Transform spot=m_coversDummies[random].transform;
					
					spot.parent=group.transform;
					GameObject currObject=Instantiate(coverObject) as GameObject;
					currObject.transform.parent=spot;
					Utils.resetTransform(currObject);
					
					EnemyCover[] ec=currObject.GetComponentsInChildren<EnemyCover>();
					
					foreach(EnemyCover e in ec)
					{
						if(e!=null)
						{
							addCover(e.gameObject);
							// These are set before the new cover's own Start runs, and that Start
							// passes them on to its parts.
							e.m_defenceCoeff=cover.defenceCoeff;
							e.m_healthCoeff=cover.healthCoeff;
						}
					}
					m_coversDummies.RemoveAt(random);
				}
			}
			else
				Debug.Log("EnemiesCoversController::Start() ERROR!!! asset \""+cover.assetName+"\" not found");
		}
		
		Object[] nodes=FindObjectsOfType(typeof(NavigationNode));
		foreach(NavigationNode node in nodes)
		{
			node.FindAndStoreNearestCovers();
		}
	}
	
	public void addCover(GameObject cover)
	{
		m_covers.Add(cover);
		// Kept parallel to m_covers. The position is captured now and is not refreshed if the
		// cover moves.
		m_coversPos.Add(cover.transform.position);
	}

	public List<GameObject> GetCoversNearPoint( Vector3 pos, float range )
	{
		float sqrRange = range * range;
		List<GameObject> result = new List<GameObject>();
		for( int i=0; i<m_covers.Count; i++ )
		{
			// The squared comparison is strict: with range 5, sqrRange is 25, so a cover exactly 5
			// units away is left out.
			if( (pos - m_coversPos[i]).sqrMagnitude < sqrRange )
			{
				result.Add(m_covers[i]);
			}
		}
		return result;
	}
}
