/*
 * m_time seconds after Start, sends m_method to m_object (no receiver required), then destroys its
 * own object.
 */
using UnityEngine;

public class ActionTimer : MonoBehaviour {

	public float m_time;
	public GameObject m_object;
	public string m_method;
	
	void Start () 
	{
		Invoke("onTimer", m_time);	
	} 
	
	void onTimer()
	{
		m_object.SendMessage(m_method, SendMessageOptions.DontRequireReceiver);
		Destroy(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
