/*
 * Declares a MonoBehaviour whose Start and Update callbacks are empty.
 */
using UnityEngine;

public class WeaponsManager : MonoBehaviour
{

    //--------- MonoBehaviour Callbacks ------------
    void Start()
    {
	
    }
	
    void Update()
    {

    }

}
