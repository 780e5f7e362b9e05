using UnityEngine;

public class Autodestruct : MonoBehaviour {

	public float m_time;
	public bool m_detachChildren;
	
	void Start () 
	{
		
		// Detaching first keeps the children alive after this object is destroyed.
		if(m_detachChildren) 
			transform.DetachChildren();
		
		Destroy(gameObject, m_time);
	 
	} 
	
	
	// Update is called once per frame
	void Update () {
	
	}
}
