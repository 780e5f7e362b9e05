/*
 * Holds the assets for a human enemy: a skeleton, body parts, a weapon, and 22 arrays of animation
 * clips, one per action and cover pose. The string properties do not return clips. Each one passes
 * its array to the inherited GetRandAnimationName and returns the name that helper produces.
 * ContainsAnimation checks whether a clip name belongs to any of the arrays, so a caller can tell
 * whether a given animation is part of this model.
 */
using UnityEngine;
using System;

public class EnemyModelDataHuman : EnemyModelData
{
	/// <summary>
	/// Exposed read-only through the Skeleton, BodyParts and Weapon properties.
	/// </summary>
	public GameObject m_skeleton;
	public GameObject[] m_bodyParts;
	public GameObject m_weapon;

	/// <summary>
	/// Each array lists the alternative clips for one action. Only the clip names are used, through
	/// the name properties and ContainsAnimation.
	/// </summary>
	public AnimationClip[] m_idle;
	public AnimationClip[] m_walk;
	public AnimationClip[] m_run;
	public AnimationClip[] m_shoot;
	public AnimationClip[] m_throw;
	public AnimationClip[] m_reload;
	public AnimationClip[] m_wound;
	public AnimationClip[] m_death;
	public AnimationClip[] m_deathExplosion;
	public AnimationClip[] m_deathShotgun;
	public AnimationClip[] m_coverCenterEnter;
	public AnimationClip[] m_coverCenterIdle;
	public AnimationClip[] m_coverCenterReload;
	public AnimationClip[] m_coverCenterExit;
	public AnimationClip[] m_coverLeftEnter;
	public AnimationClip[] m_coverLeftIdle;
	public AnimationClip[] m_coverLeftReload;
	public AnimationClip[] m_coverLeftExit;
	public AnimationClip[] m_coverRightEnter;
	public AnimationClip[] m_coverRightIdle;
	public AnimationClip[] m_coverRightReload;
	public AnimationClip[] m_coverRightExit;

	/// <summary>
	/// The default is 4. The only read of it here is the DefaultRunSpeed property.
	/// </summary>
	public float m_defaultRunSpeed = 4.0f;

	public GameObject Skeleton { get { return m_skeleton; } }
	public GameObject[] BodyParts { get { return m_bodyParts; } }
	public GameObject Weapon { get { return m_weapon; } }

	/// <summary>
	/// Each of these properties makes a fresh call to GetRandAnimationName on every read, so what a
	/// read returns depends on that inherited helper and not on a cached value.
	/// </summary>
	public string Idle { get { return GetRandAnimationName(m_idle); } }
	public string Walk { get { return GetRandAnimationName(m_walk); } }
	public string Run { get { return GetRandAnimationName(m_run); } }
	public string Shoot { get { return GetRandAnimationName(m_shoot); } }
	public string Throw { get { return GetRandAnimationName(m_throw); } }
	public string Reload { get { return GetRandAnimationName(m_reload); } }
	public string Wound { get { return GetRandAnimationName(m_wound); } }
	public string Death { get { return GetRandAnimationName(m_death); } }
	public string DeathExplosion { get { return GetRandAnimationName(m_deathExplosion); } }
	public string DeathShotgun { get { return GetRandAnimationName(m_deathShotgun); } }
	public string CoverCenterEnter { get { return GetRandAnimationName(m_coverCenterEnter); } }
	public string CoverCenterIdle { get { return GetRandAnimationName(m_coverCenterIdle); } }
	public string CoverCenterReload { get { return GetRandAnimationName(m_coverCenterReload); } }
	public string CoverCenterExit { get { return GetRandAnimationName(m_coverCenterExit); } }
	public string CoverLeftEnter { get { return GetRandAnimationName(m_coverLeftEnter); } }
	public string CoverLeftIdle { get { return GetRandAnimationName(m_coverLeftIdle); } }
	public string CoverLeftReload { get { return GetRandAnimationName(m_coverLeftReload); } }
	public string CoverLeftExit { get { return GetRandAnimationName(m_coverLeftExit); } }
	public string CoverRightEnter { get { return GetRandAnimationName(m_coverRightEnter); } }
	public string CoverRightIdle { get { return GetRandAnimationName(m_coverRightIdle); } }
	public string CoverRightReload { get { return GetRandAnimationName(m_coverRightReload); } }
	public string CoverRightExit { get { return GetRandAnimationName(m_coverRightExit); } }

	public float DefaultRunSpeed { get { return m_defaultRunSpeed; } }

	/// <summary>
	/// The override is empty, so this type draws nothing extra in the inspector.
	/// </summary>
	protected override void DrawInspectorGUI()
	{

	}

	/// <summary>
	/// Checks all 22 arrays with |= rather than ||, so every array is searched even after a match.
	/// The result is true if any array holds a clip with that exact name. For example, a name found
	/// only in m_coverRightExit still returns true, and a name in no array returns false.
	/// </summary>
	public bool ContainsAnimation(string animName)
	{
		bool bFound = false;

		bFound |= ContainsAnimation(m_idle, animName);
		bFound |= ContainsAnimation(m_walk, animName);
		bFound |= ContainsAnimation(m_run, animName);
		bFound |= ContainsAnimation(m_shoot, animName);
		bFound |= ContainsAnimation(m_throw, animName);
		bFound |= ContainsAnimation(m_reload, animName);
		bFound |= ContainsAnimation(m_wound, animName);
		bFound |= ContainsAnimation(m_death, animName);
		bFound |= ContainsAnimation(m_deathExplosion, animName);
		bFound |= ContainsAnimation(m_deathShotgun, animName);
		bFound |= ContainsAnimation(m_coverCenterEnter, animName);
		bFound |= ContainsAnimation(m_coverCenterIdle, animName);
		bFound |= ContainsAnimation(m_coverCenterReload, animName);
		bFound |= ContainsAnimation(m_coverCenterExit, animName);
		bFound |= ContainsAnimation(m_coverLeftEnter, animName);
		bFound |= ContainsAnimation(m_coverLeftIdle, animName);
		bFound |= ContainsAnimation(m_coverLeftReload, animName);
		bFound |= ContainsAnimation(m_coverLeftExit, animName);
		bFound |= ContainsAnimation(m_coverRightEnter, animName);
		bFound |= ContainsAnimation(m_coverRightIdle, animName);
		bFound |= ContainsAnimation(m_coverRightReload, animName);
		bFound |= ContainsAnimation(m_coverRightExit, animName);

		return bFound;
	}

	/// <summary>
	/// Returns false for a null array and skips null entries, so arrays with empty slots do not
	/// throw. string.Equals(string) compares ordinally and is case-sensitive, so "Idle" does not
	/// match a clip named "idle".
	/// </summary>
	private bool ContainsAnimation(AnimationClip[] animClips, string animName)
	{
		if (animClips == null) return false;
		foreach (var ac in animClips)
		{
			if (ac != null && ac.name.Equals(animName))
			{
				return true;
			}
		}

		return false;
	}
}
