/*
 * Abstract base for a spawned enemy. Set stores the type and then the path through subclass
 * overrides, and subclasses answer the spawn, placement, navigation and state queries.
 */
using UnityEngine;

public abstract class EnemyInstance : MonoBehaviour
{
	public void Set( EnemyTypeData enemyType, BasePath path ){
		SetEnemyType(enemyType);
		SetPath(path);
	}
	protected abstract void SetEnemyType( EnemyTypeData enemyType );
	protected abstract void SetPath( BasePath path );
    public abstract EnemyTypeData GetEnemyType();
	public abstract bool TryToPlace();
	public abstract void OnSpawn();
	public abstract NavigationNode GetCurrentNavigationNode();
    public abstract bool Firing();
	public abstract bool IsDead();
}
