using UnityEngine;

public class DestroyAfter : MonoBehaviour
{
	public float destroyAfter = 15.0f;
	
	// Use this for initialization
	void Start () 
	{
		// Counts from Start, not from when the object was created.
		GameObject.Destroy(gameObject, destroyAfter);	
	}
}
