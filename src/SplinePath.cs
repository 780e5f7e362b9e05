using System.Collections;
using UnityEngine;

public class SplinePath : MonoBehaviour
{
	public Transform[] path;
	public int betweenNodeCount = 10;	
	public bool loop;

	private IEnumerator nodes;
	private float timeScaleBefore;
	
	void Awake ()
	{
		// Slows the whole game to a fifth of normal speed while this path runs.
		timeScaleBefore = Time.timeScale;
		Time.timeScale = 0.2f;
		nodes = Interpolate.NewCatmullRom(path, betweenNodeCount, loop).GetEnumerator();
	}
	
	void Update ()
	{
		// Moves one spline point per frame. Without loop it stops at the last point and ends.
		if( nodes.MoveNext() )
			transform.position = (Vector3)nodes.Current;
		else
			Destroy(this);
	}
	
	void OnDestroy ()
	{
		// Ended or destroyed, the path gives the game its speed back.
		Time.timeScale = timeScaleBefore;
	}
}
