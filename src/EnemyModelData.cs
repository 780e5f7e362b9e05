/*
 * Abstract asset base for enemy models: holds a model prefab and picks random animation names,
 * giving null for a missing or empty array.
 */
using UnityEngine;

public abstract class EnemyModelData : ScriptableObject
{	
	public GameObject m_model;
	
	public GameObject Model { get{ return m_model; } }
	
	protected static string GetRandAnimationName(AnimationClip[] animations)
	{
		if( animations == null || animations.Length <= 0 )
			return null;
		
		return animations[UnityEngine.Random.Range(0, animations.Length)].name;
	}
	
    protected abstract void DrawInspectorGUI();
} // class EnemyModelData
