/*
 * Builds and drives the visible body of a human enemy. On instantiation it clones a second
 * skeleton from the model data and rebinds the model's bones to it. It then hangs body and head
 * hit colliders on that clone, mounts the weapon in its right hand, and adds extra body parts and
 * a shadow. The Do* methods play named clips on the clone's Animation, often scaling speed so a
 * clip fills a requested duration. On death it either crossfades a death clip or swaps the
 * skeleton for a ragdoll and applies explosion or bullet forces. OnDead binds the meshes back to
 * the hidden skeleton and destroys the ragdoll.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnemyModelHuman : EnemyModel, IColliderEventTarget
{
	// Settings
	public EnemyModelDataHuman m_modelData = null;

	// Processed data
	private GameObject			m_skeleton				= null;
	/// <summary>
	/// Taken from the cloned skeleton at the end of OnInstantiate; every animation method plays on
	/// it.
	/// </summary>
	private Animation			m_animation				= null;
	private GameObject			m_weapon				= null;
	/// <summary>
	/// Stays null when the model data has no weapon.
	/// </summary>
	private Transform			m_weaponTransform		= null;

	/// <summary>
	/// Never null after OnInstantiate; it is an empty array when no parts are configured, so the
	/// rebinding loops need no null check.
	/// </summary>
	private GameObject[]		m_bodyParts				= null;

	public GameObject			m_hitEffectObject		= null;

	public EnemyShadow			m_shadow				= null;

	private Transform			m_headTransform			= null;
	private Transform			m_bodyTransform			= null;
	private Transform			m_leftHandTransform		= null;

	private Collider			m_bodyCollider			= null;
	private Collider			m_headCollider			= null;

	private string				m_lastPlayedDeathAnimaion		= null;
	/// <summary>
	/// Either the chosen death clip's length or a fixed 2 seconds for ragdoll deaths;
	/// DeathAnimaionLength returns it.
	/// </summary>
	private float				m_lastPlayedDeathAnimaionLength	= 0.0f;

	private string				m_lastPlayedShootAnimaion		= null;

	private string				m_lastPlayedReloadAnimation		= null;

	/// <summary>
	/// Set by DoThrowGrenade, so ThrowGrenadeNormalizedTime only works after that call.
	/// </summary>
	private string				m_throwGrenadeAnimation			= null;

	private bool				m_readyThrowGrenade				= false;
	private bool				m_isThrowGrenade				= false;
	
	private EnemyTypeData.ThreatStatusType m_threatStatus;

	public GameObject m_ragdoll;
	/// <summary>
	/// The ragdoll's Bip01 Spine2 rigidbody, which receives the bullet impulse and the timed
	/// torque.
	/// </summary>
	private Rigidbody m_ragdollForcePart;
	private float m_ragdollForceTimeLeft;
	private Vector3 m_ragdollTorque;

	/// <summary>
	/// Limits the drop sound to one per ragdoll; ReplaceSkeletonByRagdoll resets it.
	/// </summary>
	private bool m_ragdollCollisionSoundWasPlayed;

	public EnemyModelHuman()
	{
	}

	public override EnemyModelData ModelData()
	{
		return m_modelData;
	}

	public override Vector3 Center()
	{
		// Uses the collider bounds on the cloned skeleton, so it needs OnInstantiate to have run.
		return m_bodyCollider.bounds.center;
	}

	public Animation ModelAnimation
	{
		get
		{
			return m_animation;
		}
	}

	public Transform Body
	{
		get
		{
			return m_bodyTransform;
		}
	}

	public Transform Head
	{
		get
		{
			return m_headTransform;
		}
	}

	public Transform Weapon
	{
		get
		{
			return m_weaponTransform;
		}
	}

	public Transform LeftHand
	{
		get
		{
			return m_leftHandTransform;
		}
	}

	public Collider BodyCollider
	{
		get
		{
			return m_bodyCollider;
		}
	}

	public Collider HeadCollider
	{
		get
		{
			return m_headCollider;
		}
	}

	public bool RagdollEnabled
	{
		get
		{
			// A global quality switch, read on every call, not a per-enemy setting.
			return QualitySetter.RagdollEnabled;
		}
	}

	protected override void OnInstantiate(GameObject model, EnemyTypeData.ThreatStatusType threatStatus)
	{
		// Stored first because the body and head setup read it to choose the collision layer.
		m_threatStatus = threatStatus;

		// The skeleton must exist first; the body, head and right hand setup all search or attach
		// to m_skeleton.
		PrepareEnemySkeleton(model);
		PrepareEnemyBody();
		PrepareEnemyHead();
		PrepareEnemyLeftHand();
		PrepareEnemyRightHand();

		PrepareEnemyBodyParts();

		PrepareEnemyShadow();

		m_animation = m_skeleton.animation;
	}

	private void PrepareEnemySkeleton(GameObject model)
	{
		m_skeleton = (GameObject)UnityEngine.Object.Instantiate(m_modelData.Skeleton);
		Utils.ReplaceBonesByRootBones(Model, m_skeleton);
		m_skeleton.transform.parent = transform;
	}

	private void PrepareEnemyBody()
	{
		m_bodyTransform = Utils.FindTransform(transform, "Bip01");

		// The capsule goes on the skeleton's root object rather than on a bone.
		GameObject bodyObject = m_skeleton;

		CapsuleCollider bodyCollider = bodyObject.AddComponent<CapsuleCollider>();
		m_bodyCollider = bodyCollider;
		m_bodyCollider.tag = "Enemy";
		if (m_threatStatus == EnemyTypeData.ThreatStatusType.Civilian)
		{
			m_bodyCollider.gameObject.layer = LayerMask.NameToLayer("Civilian");
		}
		else
		{
			m_bodyCollider.gameObject.layer = LayerMask.NameToLayer("Enemy");
		}
		bodyCollider.radius = 0.25f;
		bodyCollider.height = 1.5f;
		// Direction 2 lays the capsule along local Z: 1.5 long, 0.25 radius, shifted -0.155 on Z.
		bodyCollider.direction = 2;
		bodyCollider.center = new Vector3(0.0f, 0.0f, -0.155f);

		EnemyTargetBehaviour bodyBehaviour = bodyObject.AddComponent<EnemyTargetBehaviour>();
		bodyBehaviour.bodyPart = HitParametersObject.BodyPart.Body;
		bodyBehaviour.enemyBase = GetComponent<EnemyBehaviourHuman>();

		// The effect is skipped only when blood is disabled and the prefab is the configured blood
		// effect; any other effect is still added.
		if (Config.commonSettings.enemy_blood_enable || m_hitEffectObject.name != Config.commonSettings.enemy_blood_name)
		{
			HitEffect bodyHitEffect = bodyObject.AddComponent<HitEffect>();
			bodyHitEffect.m_hitEffectPrefab = m_hitEffectObject;
		}

		Rigidbody bodyRigidbody = bodyObject.AddComponent<Rigidbody>();
		// Kinematic, so the animated collider moves with the bones without being pushed by
		// physics.
		bodyRigidbody.isKinematic = true;
	}

	private void PrepareEnemyHead()
	{
		m_headTransform = Utils.FindTransform(transform, "Bip01 Head");

		// The sphere sits on the clone's head bone, so it follows the head during animation.
		GameObject headObject = Utils.FindTransform(m_skeleton.transform, "Bip01 Head").gameObject;

		SphereCollider headCollider = headObject.AddComponent<SphereCollider>();
		m_headCollider = headCollider;
		m_headCollider.tag = "Enemy Head";
		if (m_threatStatus == EnemyTypeData.ThreatStatusType.Civilian)
		{
			m_headCollider.gameObject.layer = LayerMask.NameToLayer("Civilian");
		}
		else
		{
			m_headCollider.gameObject.layer = LayerMask.NameToLayer("Enemy");
		}
		headCollider.radius = 0.15f;
		headCollider.center = new Vector3(-0.09f, 0.0f, 0.0f);

		EnemyTargetBehaviour headBehaviour = headObject.AddComponent<EnemyTargetBehaviour>();
		headBehaviour.bodyPart = HitParametersObject.BodyPart.Head;
		headBehaviour.enemyBase = GetComponent<EnemyBehaviourHuman>();

		if (Config.commonSettings.enemy_blood_enable || m_hitEffectObject.name != Config.commonSettings.enemy_blood_name)
		{
			HitEffect headHitEffect = headObject.AddComponent<HitEffect>();
			headHitEffect.m_hitEffectPrefab = m_hitEffectObject;
		}

		Rigidbody headRigidbody = headObject.AddComponent<Rigidbody>();
		headRigidbody.isKinematic = true;
	}

	private void PrepareEnemyRightHand()
	{
		// Without a weapon nothing is attached, and DoShoot checks m_weapon for null.
		if (m_modelData.m_weapon == null)
		{
			return;
		}

		// Children of the right hand found from this object are destroyed before the new weapon
		// goes on the cloned skeleton's hand.
		Transform firstSkeletonRightHand = Utils.FindTransform(transform, "Bip01 R Hand");
		foreach (Transform part in firstSkeletonRightHand)
		{
			GameObject.Destroy(part.gameObject);
		}

		Transform secondSkeletonRightHand = Utils.FindTransform(m_skeleton.transform, "Bip01 R Hand");

		m_weapon = (GameObject)UnityEngine.Object.Instantiate(m_modelData.Weapon);
		m_weaponTransform = m_weapon.transform;
		m_weaponTransform.parent = secondSkeletonRightHand;
		// Zero local offset and rotation put the weapon's pivot exactly on the hand bone.
		m_weaponTransform.localPosition = Vector3.zero;
		m_weaponTransform.localRotation = Quaternion.identity;
	}

	private void PrepareEnemyLeftHand()
	{
		Transform originalLeftHand	= Utils.FindTransform(transform, "Bip01 L Hand");
		// The dummy copies the hand's pose once and becomes its sibling, so it follows the forearm
		// but not the hand bone's own local motion.
		GameObject dummyObject		= new GameObject("Dummy Game Object");
		m_leftHandTransform			= dummyObject.transform;
		m_leftHandTransform.position= originalLeftHand.position;
		m_leftHandTransform.rotation= originalLeftHand.rotation;
		m_leftHandTransform.parent	= originalLeftHand.parent;
	}

	private void PrepareEnemyShadow()
	{
		GameObject shadowObject = (GameObject)UnityEngine.Object.Instantiate(EnemiesManager.Data.ShadowPrefab);
		m_shadow = shadowObject.GetComponent<EnemyShadow>();
		// The shadow follows this object until a ragdoll or OnDead moves it to a pelvis bone.
		m_shadow.SetShadowSource(transform);
	}

	private void PrepareEnemyBodyParts()
	{
		if (m_modelData.BodyParts == null || m_modelData.BodyParts.Length <= 0)
		{
			m_bodyParts = new GameObject[0];
			return;
		}

		m_bodyParts = new GameObject[m_modelData.BodyParts.Length];
		for (int i = 0; i < m_modelData.BodyParts.Length; ++i)
		{
			m_bodyParts[i] = (GameObject)UnityEngine.Object.Instantiate(m_modelData.BodyParts[i]);
		}

		// Each part is bound to the cloned skeleton and parented here, like the main model.
		foreach (GameObject part in m_bodyParts)
		{
			Utils.ReplaceBonesByRootBones(part, m_skeleton);
			part.transform.parent = transform;
		}
	}

	private void OnSpawn()
	{

	}
	
	private void OnDead()
	{
		// Only ragdoll deaths need undoing; animation deaths leave the bindings on the skeleton.
		if(m_ragdoll != null)
		{
			m_skeleton.SetActiveRecursively(true);
			
			// Meshes are pointed back at the skeleton before the ragdoll is destroyed, so none
			// stays bound to destroyed bones.
			Utils.ReplaceBonesByRootBones(Model, m_skeleton);
			foreach(GameObject bodyPart in m_bodyParts)
			{
				Utils.ReplaceBonesByRootBones(bodyPart, m_skeleton);
			}

			if(m_shadow != null)
			{
				m_shadow.SetShadowSource(Utils.FindTransform(m_skeleton.transform, "Bip01 Pelvis"));
			}

			m_skeleton.SetActiveRecursively(false);
			
			GameObject.DestroyImmediate(m_ragdoll);
			m_ragdoll = null;
			m_ragdollForcePart = null;
			// Pairs with QualitySetter.RagdollCreated in ReplaceSkeletonByRagdoll.
			QualitySetter.RagdollDestroyed();
		}
	}

	public void DoWound()
	{
		m_animation.Play(m_modelData.Wound);
	}
	
	public void DoDeath(HitParametersObject hitParams)
	{
		// Gun hits always use the death animation, even when ragdolls are enabled.
		bool useRagdoll = RagdollEnabled && hitParams.m_weaponType != WeaponParameters.WeaponType.Gun;
		if(useRagdoll)
		{
			DoDeathUsingRagdoll(hitParams);
		}
		else
		{
			DoDeathUsingAnimation(hitParams);
		}
	}

	private void DoDeathUsingRagdoll(HitParametersObject hitParams)
	{
		ReplaceSkeletonByRagdoll();
		
		switch(hitParams.m_weaponType)
		{
		case WeaponParameters.WeaponType.LTS:
		case WeaponParameters.WeaponType.Launcher:
			Rigidbody[] rigidbodies = m_ragdoll.GetComponentsInChildren<Rigidbody>();
			foreach(Rigidbody rigidbody in rigidbodies)
			{
				// Each ragdoll rigidbody gets force 5000 away from the damage source within the
				// damage radius.
				rigidbody.AddExplosionForce(5000.0f, hitParams.m_damageSourcePoint, hitParams.m_damageRadius);
			}
			break;
		case WeaponParameters.WeaponType.Gun:
		case WeaponParameters.WeaponType.Shotgun:
		case WeaponParameters.WeaponType.SniperRifle:
			// The spine gets a velocity change of 25 along the shot direction. Torque uses only
			// the Y part of the cross product. Example: direction (1,0,0) with the spine offset
			// (1,0,1) from the source gives a cross of (0,-1,0), so the torque is -100000 about
			// world up. A shot aimed straight at the spine gives no torque.
			Vector3 forcePartForce = (hitParams.m_hitPoint - hitParams.m_damageSourcePoint).normalized;
			m_ragdollForcePart.AddForce(25.0f * forcePartForce, ForceMode.VelocityChange);
			Vector3 torqueDirection = Vector3.Cross(forcePartForce, m_ragdollForcePart.transform.position - hitParams.m_damageSourcePoint);
			m_ragdollTorque = 100000.0f * Vector3.up * torqueDirection.y;
			m_ragdollForceTimeLeft = 1.0f;
			break;
		}
		
		// Ragdoll deaths report a fixed 2 seconds to DeathAnimaionLength.
		m_lastPlayedDeathAnimaionLength = 2.0f;
	}
	
	private void FixedUpdate()
	{
		// Torque is added once per physics step while time remains: about one second, or 50 steps
		// at a 0.02 fixed step.
		if(m_ragdollForceTimeLeft <= 0.0f)
		{
			return;
		}

		m_ragdollForceTimeLeft -= Time.fixedDeltaTime;
		m_ragdollForcePart.AddTorque(m_ragdollTorque);
	}
	
	private void DoDeathUsingAnimation(HitParametersObject hitParams)
	{
		// Weapon types with no case, such as SniperRifle, leave this empty; the fallback below
		// covers them when ragdolls are off.
		string deathAnimation = String.Empty;
		
		switch(hitParams.m_weaponType)
		{
		case WeaponParameters.WeaponType.LTS:
		case WeaponParameters.WeaponType.Launcher:
			Vector3 lookTarget = hitParams.m_damageSourcePoint;
			// Y is flattened so the enemy turns toward the blast on the ground plane without
			// tilting.
			lookTarget.y = transform.position.y;
			transform.LookAt(lookTarget);
			deathAnimation = m_modelData.DeathExplosion;
			break;
		case WeaponParameters.WeaponType.Shotgun:
			deathAnimation = m_modelData.DeathShotgun;
			break;
		case WeaponParameters.WeaponType.Gun:
			deathAnimation = m_modelData.Death;
			break;
		}
		
		if(!RagdollEnabled)
		{
			if(deathAnimation == null || deathAnimation.Equals(String.Empty))
			{
				deathAnimation = m_modelData.Death;
			}
		}
				
		m_animation.CrossFade(deathAnimation);
		
		m_lastPlayedDeathAnimaionLength = m_animation[deathAnimation].length;
	}

	public float DeathAnimaionLength()
	{
		return m_lastPlayedDeathAnimaionLength;
	}

	private void Update()
	{
		
	}

	private void PlayAnimation(string animName, float duration)
	{
		PlayAnimation(animName, duration, 0.3f);
	}

	private void PlayAnimation(string animName, float duration, float crossfade)
	{
		
		try
		{
			// Speed scales the clip to the duration: a 2 second clip over 1 second plays at speed
			// 2. A missing clip throws NullReferenceException, which is reported through
			// Assert.Throw with the clip and object names.
			m_animation[animName].speed = m_animation[animName].length / duration;
			m_animation.CrossFade(animName, crossfade);
		}
		catch(NullReferenceException)
		{
			Assert.Throw("Cannot play animation \"" + animName + "\" for \"" + name + "\"");
		}
	}

	public void DoIdle()
	{
		m_animation.CrossFade(m_modelData.Idle);
	}

	public void DoRun(float speed)
	{
		string animationName		= m_modelData.Run;
		// Speed is relative to the configured run speed: moving at 6 with a default of 3 plays the
		// clip at double speed.
		m_animation[animationName].speed	= speed / m_modelData.DefaultRunSpeed;
		m_animation.CrossFade(animationName);
	}

	public void DoShootPrepare(float duration)
	{
		PlayAnimation(m_modelData.Shoot, duration);
	}

	public void DoShoot()
	{
		string shootingAnimation = m_modelData.Shoot;
		// Resets the speed DoShootPrepare may have scaled. The crossfade starts only if the clip
		// is not already playing, so repeated shots don't restart it.
		m_animation[shootingAnimation].speed = 1.0f;
		if(!m_animation.IsPlaying(shootingAnimation))
		{
			m_animation.CrossFade(shootingAnimation);
		}
		
		// The weapon's own shoot clip plays only if the weapon defines one.
		if(m_weapon != null && m_weapon.animation["shoot"] != null)
		{
			m_weapon.animation.Play("shoot");
		}
	}

	public void DoReload(float duration)
	{
		PlayAnimation(m_modelData.Reload, duration);
	}
	
	public float DoSpawn()
	{
		// Spawning reuses the center cover exit clip and returns 0 when it has no name or no such
		// clip, else its length.
		string spawnAnimation = m_modelData.CoverCenterExit;
		if(spawnAnimation == null)
		{
			return 0.0f;
		}
		
		if(m_animation[spawnAnimation] == null)
		{
			return 0.0f;
		}
		
		m_animation.Play(spawnAnimation);
		return m_animation[spawnAnimation].length;
	}

	public void DoCoverEnter(NavigationNode.NodeCoverType coverType, float duration)
	{
		// Center is the default for every cover type other than Left and Right. Enter and exit use
		// a zero crossfade, so they cut in at once.
		string coverEnter = m_modelData.CoverCenterEnter;
		switch(coverType)
		{
		case NavigationNode.NodeCoverType.Left: coverEnter = m_modelData.CoverLeftEnter; break;
		case NavigationNode.NodeCoverType.Right: coverEnter = m_modelData.CoverRightEnter; break;
		}

		PlayAnimation(coverEnter, duration, 0.0f);
	}

	public void DoCoverReload(NavigationNode.NodeCoverType coverType, float duration)
	{
		string coverReload = m_modelData.CoverCenterReload;
		switch(coverType)
		{
		case NavigationNode.NodeCoverType.Left: coverReload = m_modelData.CoverLeftReload; break;
		case NavigationNode.NodeCoverType.Right: coverReload = m_modelData.CoverRightReload; break;
		}

		PlayAnimation(coverReload, duration);
	}

	public void DoCoverHide(NavigationNode.NodeCoverType coverType, float duration)
	{
		string coverIdle = m_modelData.CoverCenterIdle;
		switch(coverType)
		{
		case NavigationNode.NodeCoverType.Left: coverIdle = m_modelData.CoverLeftIdle; break;
		case NavigationNode.NodeCoverType.Right: coverIdle = m_modelData.CoverRightIdle; break;
		}
		
		PlayAnimation(coverIdle, duration);
	}

	public void DoCoverExit(NavigationNode.NodeCoverType coverType, float duration)
	{
		string coverExit = m_modelData.CoverCenterExit;
		switch(coverType)
		{
		case NavigationNode.NodeCoverType.Left: coverExit = m_modelData.CoverLeftExit; break;
		case NavigationNode.NodeCoverType.Right: coverExit = m_modelData.CoverRightExit; break;
		}

		PlayAnimation(coverExit, duration, 0.0f);
	}

	public float DoThrowGrenade()
	{
		m_throwGrenadeAnimation = m_modelData.Throw;
		m_animation.CrossFade(m_throwGrenadeAnimation);
		// The returned length is at normal speed, because CrossFade here does not change the clip
		// speed.
		return (m_animation[m_throwGrenadeAnimation].length);
	}

	public float ThrowGrenadeNormalizedTime
	{
		get
		{
			return m_animation[m_throwGrenadeAnimation].normalizedTime;
		}
	}

	public float DoTrololo()
	{
		// Plays the idle clip and returns its length.
		string trololoAnimation = m_modelData.Idle;
		m_animation.CrossFade(trololoAnimation);

		return (m_animation[trololoAnimation].length);
	}

	public void ReplaceSkeletonByRagdoll()
	{
		// Animation is stopped so it no longer drives the skeleton while its pose is copied.
		m_animation.Stop();
		
		m_ragdoll = (GameObject)UnityEngine.Object.Instantiate(EnemiesManager.Data.RagdollPrefab);
		List<Transform> ragdollBones = new List<Transform>(m_ragdoll.GetComponentsInChildren<Transform>());
		List<Transform> skeletonBones = new List<Transform>(m_skeleton.GetComponentsInChildren<Transform>());

		m_ragdollForcePart = ragdollBones.Find(t => t.name.Equals("Bip01 Spine2")).rigidbody;

		m_shadow.SetShadowSource(ragdollBones.Find(t => t.name.Equals("Bip01 Pelvis")));
		
		foreach(Transform ragdollBone in ragdollBones)
		{
			// Bones are matched by name; ragdoll bones with no match keep the prefab's pose. Local
			// values are set last, relative to the ragdoll's own hierarchy.
			Transform skeletonBone = skeletonBones.Find(delegate(Transform t)
			{
				return t.name.Equals(ragdollBone.name);
			});

			if(skeletonBone == null)
			{
				continue;
			}

			ragdollBone.position = skeletonBone.position;
			ragdollBone.rotation = skeletonBone.rotation;
			ragdollBone.localPosition = skeletonBone.localPosition;
			ragdollBone.localRotation = skeletonBone.localRotation;
		}

		// The skeleton is kept but deactivated so its colliders stop working; OnDead reuses it.
		m_skeleton.SetActiveRecursively(false);

		m_ragdoll.transform.position = m_skeleton.transform.position;
		m_ragdoll.transform.rotation = m_skeleton.transform.rotation;
		m_ragdoll.transform.parent = transform;

		// The model and every body part are rebound to the ragdoll bones so the meshes follow the
		// physics.
		Utils.ReplaceBonesByRootBones(Model, m_ragdoll);
		foreach(GameObject bodyPart in m_bodyParts)
		{
			Utils.ReplaceBonesByRootBones(bodyPart, m_ragdoll);
		}
		
		RagdollCollider[] ragdollColliders = m_ragdoll.GetComponentsInChildren<RagdollCollider>();
		foreach(RagdollCollider collider in ragdollColliders)
		{
			// Each ragdoll collider reports its collisions to OnCollide.
			collider.SetEventTarget(this);
		}
		
		m_ragdollCollisionSoundWasPlayed = false;
		QualitySetter.RagdollCreated();
	}
	
	public void OnCollide(GameObject source, Collision collision)
	{
		// After the first ragdoll collision, further collisions play no sound.
		if(m_ragdollCollisionSoundWasPlayed)
		{
			return;
		}
		
		AudioManager.Play(EnemiesManager.Data.DropSound);
		m_ragdollCollisionSoundWasPlayed = true;
	}
}
