/*
 * Dissolves its own object on start: its children move up to its parent, or become roots when it
 * has none, and then the object is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class DetachChildrenAndDestroy : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		if(transform.parent == null)
		{
			transform.DetachChildren();
		}
		else
		{
			List<Transform> lst = new List<Transform>();
			foreach(Transform t in transform)
			{
				lst.Add(t);
			}
			foreach(Transform t in lst)
			{
				t.parent = transform.parent;	
			}
		}
		Destroy(gameObject);
	}
}
