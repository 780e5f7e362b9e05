using UnityEngine;

public class LookAtMainCamera : MonoBehaviour
{
	public Vector3 m_upAxis = Vector3.up;
	
	// Use this for initialization
	void Start ()
	{	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Camera.main needs a camera tagged MainCamera; without one this throws every frame.
		gameObject.transform.LookAt(Camera.main.transform, m_upAxis);	
	}
}
