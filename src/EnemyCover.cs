/*
 * Reports a cover's destruction once. Start passes the defence and health coefficients down to
 * every EnemyCoversPart and initialises each part. For a destructible cover, OnExplode notifies
 * EnemiesManager only when no important part still has an Explosive with health left.
 */
using UnityEngine;

public class EnemyCover : MonoBehaviour {
	public bool m_destructible=true;
	public float m_defenceCoeff=1.0f;
	public float m_healthCoeff=1.0f;

	private bool m_exploded;
	public bool Exploded
	{
		get
		{
			return m_exploded;
		}
	}
	void Start () {
		EnemyCoversPart[] parts=GetComponentsInChildren<EnemyCoversPart>();
		foreach(EnemyCoversPart part in parts)
		{
			part.m_defenceCoeff=m_defenceCoeff;
			part.m_healthCoeff=m_healthCoeff;
			part.init ();
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void OnExplode( GameObject cover )
	{
		if(! m_destructible)
			return;
		bool destroyAll=true;
		
		EnemyCoversPart[] parts=GetComponentsInChildren<EnemyCoversPart>();
		foreach(EnemyCoversPart part in parts)
		{
			if(part.m_important)
			{
				Explosive[] explosives=part.GetComponentsInChildren<Explosive>();
				foreach(Explosive explosive in explosives)
				{
					if(explosive.m_health>0.0f)
					{
						destroyAll=false;
						break;
					}
				}
            }
			if(!destroyAll)
				break;
		}
		
		// m_exploded stops later explosions from reporting the same cover again.
		if( destroyAll && !m_exploded )
		{
			m_exploded = true;
			EnemiesManager.Instance.OnCoverDestroyed(gameObject);
		}
	}
}
