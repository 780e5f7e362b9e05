/*
 * In the editor's gizmo pass, draws an icon at this object and green lines between every object
 * tagged Waypoint, and stores the summed segment length in Length.
 */
using UnityEngine;

//debug class designed to measure path length and show waypoints in editor

public class RulerGizmos : MonoBehaviour
{
    public float Length = 0.0f;
	
    void OnDrawGizmos()
    { 
        
        Gizmos.DrawIcon(transform.position, "Waypoint.png");
		
        // Lines join the waypoints in the order FindGameObjectsWithTag returns them. With fewer
        // than two waypoints, Length keeps its previous value.
        GameObject[] Waypoints = GameObject.FindGameObjectsWithTag("Waypoint");

        if (Waypoints.Length > 1)
        {
            
            Gizmos.color = Color.green;
            Vector3 dist = Vector3.zero;
            Length = 0f;
            // Example: waypoints at x = 0, 3 and 7 give segments 3 and 4, so Length is 7.
            for (int i = 0; i < Waypoints.Length-1; i++)
            {
                dist = Waypoints[i].transform.position-Waypoints[i+1].transform.position;
                Length += dist.magnitude;
                Gizmos.DrawLine(Waypoints[i].transform.position, Waypoints[i+1].transform.position);    
               
            }
            
        }

    }
}
