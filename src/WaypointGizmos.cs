/*
 * Draws a waypoint icon at this object's position in the editor scene view.
 */
using UnityEngine;

public class WaypointGizmos : MonoBehaviour
{
    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "Waypoint.png");
    }
}
