/*
 * Activates or deactivates this object and its children at start, based on
 * QualitySetter.IPad2Device.
 */
using UnityEngine;

public class IPad2OnlyObject : MonoBehaviour
{
    void Start()
    {
        gameObject.SetActiveRecursively( QualitySetter.IPad2Device );
    }
}
