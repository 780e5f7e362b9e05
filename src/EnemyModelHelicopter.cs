/*
 * Turns an instantiated helicopter model into an enemy that can be hit and that aims at the
 * player. OnInstantiate adds a box collider over the whole model and further colliders on the
 * pitch_collider and helicopter_body children, marking them as head or body targets of this
 * object's EnemyBehaviourHelicopter and giving them Defence entries and hit effects. It then
 * rotates the model and prepares the gun. PrepareGun finds the gun, gives it a shot sound, locates
 * the player's pelvis bone and puts a muzzle flash on the gun's Dummy_splash point. LateUpdate
 * then keeps the gun pointed at that pelvis every frame.
 */
using UnityEngine;

public class EnemyModelHelicopter : EnemyModel {
	private const float m_helicopterMass = 9000.0f;
	
	public EnemyModelDataHelicopter m_modelData;
	public GameObject m_hitEffectObject;
	public Rigidbody m_rocket;
	public GameObject m_destroyedHelicopterObject;
	
	private GameObject m_helicopter;
	public AudioClip m_helicopterShotSound;
	private GameObject m_helicopterGun;
	private GameObject m_helicopterDummyRocket1;
	private GameObject m_helicopterDummyRocket2;
	
	private MuzzleFlash m_muzzleFlash;
	public float m_muzzleSplashScale;
	public float m_muzzleSplashTime;
	
	private Transform m_gunTransform;
	private Transform m_playerPelvisTransform;
	
	private Vector3 m_eulerAngles = new Vector3(0.0f, -90.0f, 0.0f);
	
	public override EnemyModelData ModelData() 
	{
		return m_modelData;
	}
	
	public void DoMuzzleFlash() {
		if (m_muzzleFlash) {
			m_muzzleFlash.Flash();
		}
	}
	
	protected override void OnInstantiate(GameObject model, EnemyTypeData.ThreatStatusType threatStatus) 
	{
		m_helicopter = model;
		
		model.layer = LayerMask.NameToLayer("Enemy");
		model.tag = "Enemy";
		
		//First of all we attach collider on the whole model for HP display
		BoxCollider modelCollider = model.AddComponent<BoxCollider>();
		modelCollider.center = Vector3.zero;
		modelCollider.size = new Vector3(1f, 1.2f, 5.5f);
		
		EnemyTargetBehaviour targetBehaviour = model.AddComponent<EnemyTargetBehaviour>();
		targetBehaviour.bodyPart = HitParametersObject.BodyPart.Body;
		targetBehaviour.enemyBase = GetComponent<EnemyBehaviourHelicopter>();
		
		Defence defenceController = model.AddComponent<Defence>();
		// Each Defence holds a single entry with weapon type Launcher; the entry's other fields
		// keep their defaults.
		defenceController.m_parameters = new Defence.DefenceItem[1];
		Defence.DefenceItem defenceItem = new Defence.DefenceItem();
		defenceItem.m_weaponType = WeaponParameters.WeaponType.Launcher;
		defenceController.m_parameters[0] = defenceItem;
		
		Rigidbody rigidbody = model.AddComponent<Rigidbody>();
		rigidbody.isKinematic = true;
		
		//Also I attach body parts on the most important body parts: body, head, etc.
		//Here we can identify head for example
		GameObject pitchCollider = Utils.FindTransform(transform, "pitch_collider").gameObject;
		// The pitch_collider mesh is hidden, but it still carries a collider and is reported as
		// the Head part.
		pitchCollider.renderer.enabled = false;
		BoxCollider pitchBoxCollider = pitchCollider.AddComponent<BoxCollider>();
		pitchBoxCollider.tag = "Enemy";
		pitchBoxCollider.gameObject.layer = LayerMask.NameToLayer("Enemy");
		
		targetBehaviour = pitchCollider.AddComponent<EnemyTargetBehaviour>();
		targetBehaviour.bodyPart = HitParametersObject.BodyPart.Head;
		targetBehaviour.enemyBase = GetComponent<EnemyBehaviourHelicopter>();
		
		HitEffect hitEffect = pitchCollider.AddComponent<HitEffect>();
		hitEffect.m_hitEffectPrefab = m_hitEffectObject;
		
		//Same for the body
		GameObject heliBody = Utils.FindTransform(transform, "helicopter_body").gameObject;
		// Direction 0 lays the capsule along local X. It is 13 units long with radius 1, and its
		// centre is offset 3 units along negative X.
		CapsuleCollider heliCollider = heliBody.AddComponent<CapsuleCollider>();
		heliCollider.center = new Vector3(-3f, 0.5f, 0f);
		heliCollider.radius = 1.0f;
		heliCollider.height = 13f;
		heliCollider.direction = 0;
		heliCollider.tag = "Enemy";
		heliCollider.gameObject.layer = LayerMask.NameToLayer("Enemy");
		
		targetBehaviour = heliBody.AddComponent<EnemyTargetBehaviour>();
		targetBehaviour.bodyPart = HitParametersObject.BodyPart.Body;
		targetBehaviour.enemyBase = GetComponent<EnemyBehaviourHelicopter>();
		
		defenceController = heliBody.AddComponent<Defence>();
		defenceController.m_parameters = new Defence.DefenceItem[1];
		defenceItem = new Defence.DefenceItem();
		defenceItem.m_weaponType = WeaponParameters.WeaponType.Launcher;
		defenceController.m_parameters[0] = defenceItem;
		hitEffect = heliBody.AddComponent<HitEffect>();
		hitEffect.m_hitEffectPrefab = m_hitEffectObject;

		// Each part collider gets its own kinematic, gravity-free rigidbody, so it follows its
		// transform rather than the physics simulation.
		AttachRigidBody(pitchCollider);
		AttachRigidBody(heliBody);
		
		// Both turns are in the model's local space, and the colliders added above turn with the
		// model.
		model.transform.Rotate(new Vector3(90f, 0f, 0f));
		model.transform.Rotate(new Vector3(0.0f, 180.0f, 0.0f));
		
		PrepareGun();

		// The rocket dummies are searched only under helicopter_body; their world positions are
		// exposed through GetRocketDummy1Position and GetRocketDummy2Position.
		m_helicopterDummyRocket1 = Utils.FindTransform(heliBody.transform, "Dummy_rocket_1").gameObject;
		m_helicopterDummyRocket2 = Utils.FindTransform(heliBody.transform, "Dummy_rocket_2").gameObject;
	}
		
	private void AttachRigidBody(GameObject gameObject)
	{
		Rigidbody rigidBody = gameObject.AddComponent<Rigidbody>();
		rigidBody.isKinematic = true;
		rigidBody.useGravity = false;
	}
	
	public GameObject GetModel() 
	{
		return m_helicopter;
	}
	
	public GameObject GetDestroyedModel()
	{
		return m_destroyedHelicopterObject;
	}
	
	public GameObject GetGun() 
	{
		return m_helicopterGun;
	}
	
	public Vector3 GetRocketDummy1Position {
		get {
			return m_helicopterDummyRocket1.transform.position;
		}
	}
	
	public Vector3 GetRocketDummy2Position {
		get {
			return m_helicopterDummyRocket2.transform.position;
		}
	}
	
	public Vector3 GunPosition {
		get {
			return m_gunTransform.position;
		}
	}
	
	private void PrepareGun() {
		Debug.Log("PrepareGun()");
		m_gunTransform = Utils.FindTransform(transform, "helicopter_gun");
		m_helicopterGun = m_gunTransform.gameObject;
		
		AudioSource audioSource = m_helicopterGun.AddComponent<AudioSource>();
		audioSource.clip = m_helicopterShotSound;
		
		// Volume falls off linearly between 1 and 100 units, and the clip does not play by itself
		// when the object activates.
		audioSource.minDistance = 1f;
		audioSource.maxDistance = 100f;
		audioSource.rolloffMode = AudioRolloffMode.Linear;
		audioSource.playOnAwake = false;
		audioSource.bypassEffects = true;
		
		Debug.Log(m_gunTransform);
		
		// Takes the first active PlayerModelBehaviour found; LateUpdate aims the gun at its Bip01
		// Pelvis bone.
		PlayerModelBehaviour player = Object.FindObjectOfType(typeof(PlayerModelBehaviour)) as PlayerModelBehaviour;
		m_playerPelvisTransform = Utils.FindTransform(player.GetModelTransform(), "Bip01 Pelvis");
		
		Transform dummySplash = Utils.FindTransform(m_gunTransform, "Dummy_splash");
		// Without Dummy_splash, m_muzzleFlash stays null and DoMuzzleFlash does nothing.
		if (dummySplash) {
			GameObject muzzleFlashObject = (GameObject) Instantiate(EnemiesManager.Data.MuzzleFlashPrefab, dummySplash.transform.position, dummySplash.transform.rotation);
			muzzleFlashObject.transform.parent = dummySplash.transform;
			muzzleFlashObject.transform.localScale = new Vector3(m_muzzleSplashScale, m_muzzleSplashScale, m_muzzleSplashScale);
			
			m_muzzleFlash = muzzleFlashObject.AddComponent<MuzzleFlash>();
		} else {
			Debug.LogWarning("Can't find Dummy_splash object. Can't add muzzle flash to helicopter's gun");
		}
	}
	
	/// <summary>
	/// Runs after Update and animation, so this aim replaces any gun rotation set earlier in the
	/// frame. LookAt points local +Z at the pelvis, and the −90° turn about local Y then leaves
	/// local +X facing it. It needs PrepareGun to have run first.
	/// </summary>
	void LateUpdate() {
		m_gunTransform.LookAt(m_playerPelvisTransform.position);
		m_gunTransform.Rotate(m_eulerAngles);
	}
}
