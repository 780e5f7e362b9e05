/*
 * Contract for objects told about a collision, given the reporting object and Unity's collision
 * data.
 */
using UnityEngine;

public interface IColliderEventTarget
{	
	void OnCollide(GameObject source, Collision collision);
}
