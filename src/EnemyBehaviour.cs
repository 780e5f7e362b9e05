/*
 * Abstract base behaviour whose public Instantiate simply forwards to the subclass's OnInstantiate
 * hook.
 */
using UnityEngine;

public abstract class EnemyBehaviour : MonoBehaviour
{
	public void Instantiate()
	{
		OnInstantiate();
	}

	public abstract void OnInstantiate();
}
