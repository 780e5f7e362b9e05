/*
 * Builds a jeep enemy at spawn from its model hierarchy. OnInstantiate first wires colliders, hit
 * effects and hit forwarding onto the body, the shooter and the driver. It then builds either a
 * physics Car with a Rigidbody or a paused spline controller, chosen by m_usePhysics. Every part
 * is found by child name under this.transform, so the prefab's naming is the contract. Afterwards
 * the public accessors let other enemy code reach the parts and drive throttle, steering, speed
 * and drag.
 */
using UnityEngine;

public class EnemyModelJeep : EnemyModel
{		
	public EnemyModelDataJeep m_modelData;
	
	public GameObject m_jeepHitEffectObject;
	public GameObject m_enemyHitEffectObject;
	public GameObject m_burnJeepObject;
	
	public bool m_usePhysics;
	
	private GameObject m_jeep;
	private GameObject m_driver;
	private GameObject m_shooter;
	
	private Car m_jeepCar;
	
	public float m_muzzleSplashScale;
	public float m_muzzleSplashTime;
	
	public AudioClip m_shooterShotSound;
	
	public override EnemyModelData ModelData(){
		return m_modelData;	
	}
	
	protected override void OnInstantiate (GameObject model, EnemyTypeData.ThreatStatusType threatStatus)
	{
		PrepareCarBody();
		PrepareShooter();
		PrepareDriver();
		
		// Must be set before the Create calls below, since both add components to m_jeep; the
		// Prepare calls above do not need it because they search this.transform.
		m_jeep = model;
		
		if(m_usePhysics){
			CreateJeepPhycis();
		} else {
			CreateJeepControls();
		}	
	}
	
	private void CreateJeepControls(){
		Transform wheelFL = Utils.FindTransform( this.transform, "Wheel_F_L" );
		Transform wheelFR = Utils.FindTransform( this.transform, "Wheel_F_R" );
		
		CreateSteerColumn(wheelFL);
		CreateSteerColumn(wheelFR);
		
		// AutoStart is off, so the jeep stays put until the controller is started explicitly.
		SplineController splineController = m_jeep.AddComponent<SplineController>();
		splineController.AutoStart = false;
	}
	
	private void CreateJeepPhycis(){
		Transform wheelFL = Utils.FindTransform( this.transform, "Wheel_F_L" );
		Transform wheelFR = Utils.FindTransform( this.transform, "Wheel_F_R" );
		
		// The rear names are used as given: Wheel_B_L02 fills the wheelRR slot and Wheel_B_L01 the
		// wheelRL slot, landing in rearWheels at indices 0 and 1.
		Transform wheelRR = Utils.FindTransform( this.transform, "Wheel_B_L02" );
		Transform wheelRL = Utils.FindTransform( this.transform, "Wheel_B_L01" );
		
		GameObject wheelFLSteered = CreateSteerColumn(wheelFL); 
		GameObject wheelFRSteered = CreateSteerColumn(wheelFR); 
		// Rear wheels get columns too, so all four transforms handed to Car are columns, not the
		// wheel meshes.
		GameObject wheelRRSteered = CreateSteerColumn(wheelRR); 
		GameObject wheelRLSteered = CreateSteerColumn(wheelRL); 
		
		m_jeepCar = m_jeep.AddComponent<Car>();
		
		m_jeepCar.frontWheels = new Transform[2];
		m_jeepCar.frontWheels[0] = wheelFLSteered.transform;
		m_jeepCar.frontWheels[1] = wheelFRSteered.transform;
		
		m_jeepCar.rearWheels = new Transform[2];
		m_jeepCar.rearWheels[0] = wheelRRSteered.transform;
		m_jeepCar.rearWheels[1] = wheelRLSteered.transform;
		
		m_jeepCar.topSpeed = 50;
		m_jeepCar.suspensionRange = 0.2f;
		m_jeepCar.suspensionDamper = 100;
		m_jeepCar.suspensionSpringFront = 12000;
		m_jeepCar.suspensionSpringRear = 9000;
		
		Rigidbody rigidBody = m_jeep.AddComponent<Rigidbody>();
		
		rigidBody.isKinematic = false;
		rigidBody.useGravity = true;
		rigidBody.mass = 2000;
		rigidBody.collisionDetectionMode = CollisionDetectionMode.Continuous;
		
		
		// Runs last, after both wheel arrays, the tuning values and the Rigidbody are in place.
		m_jeepCar.SetupCar();
		
		
		
		Debug.Log("Jeep Physics created");
	}
	
	/// <summary>
	/// Kinematic, so the part keeps following its parent instead of being simulated, while its
	/// colliders move as a rigid body.
	/// </summary>
	private void AttachRigidBody(GameObject gameObject){
		Rigidbody rb = gameObject.AddComponent<Rigidbody>();
		rb.isKinematic = true;
	}
	
	/// <summary>
	/// Turns a named body piece into a hittable jeep part: a box collider on the Enemy tag and
	/// layer, a kinematic body, and a hit effect using the jeep prefab rather than the human one.
	/// </summary>
	private void AttachCollider(GameObject gameObject){
		BoxCollider c = gameObject.AddComponent<BoxCollider>();
		c.gameObject.tag = "Enemy";
		c.gameObject.layer = LayerMask.NameToLayer("Enemy");
		AttachRigidBody(gameObject);
		HitEffect he = gameObject.AddComponent<HitEffect>();
		he.m_hitEffectPrefab = m_jeepHitEffectObject;
	}
	
	private void PrepareCarBody(){
		Transform bodyCollider;
		
		// Each of the six pieces is optional, and a missing name is skipped. Only engine_collider
		// also forwards hits, to the EnemyBehaviourJeep on this object. Car and armor pieces show
		// effects without an EnemyTargetBehaviour of their own.
		bodyCollider = Utils.FindTransform(this.transform, "car_collider");
		if(bodyCollider){
			AttachCollider( bodyCollider.gameObject );
		}	
		
		bodyCollider = Utils.FindTransform(this.transform, "engine_collider");
		if(bodyCollider){
			AttachCollider( bodyCollider.gameObject );
			EnemyTargetBehaviour et = bodyCollider.gameObject.AddComponent<EnemyTargetBehaviour>();
			et.bodyPart = HitParametersObject.BodyPart.Body;
			et.enemyBase = GetComponent<EnemyBehaviourJeep>();
		}
		bodyCollider = Utils.FindTransform(this.transform, "armor_collider01");
		if(bodyCollider){
			AttachCollider( bodyCollider.gameObject );
		}
		
		bodyCollider = Utils.FindTransform(this.transform, "armor_collider02");
		if(bodyCollider){
			AttachCollider( bodyCollider.gameObject );
		}
		
		bodyCollider = Utils.FindTransform(this.transform, "armor_collider03");
		if(bodyCollider){
			AttachCollider( bodyCollider.gameObject );
		}
		
		bodyCollider = Utils.FindTransform(this.transform, "armor_collider04");
		if(bodyCollider){
			AttachCollider( bodyCollider.gameObject );
		}
	}
	
	private void PrepareShooter(){
		m_shooter = Utils.FindTransform(this.transform, "jeep_shooter").gameObject;
		CarShooterBehaviour csb = m_shooter.AddComponent<CarShooterBehaviour>();
		
		// Linear rolloff from 1 to 100 units gives full volume within 1 unit, about half at 50 and
		// silence beyond 100.
		AudioSource source = m_shooter.AddComponent<AudioSource>();
		source.clip = m_shooterShotSound;
		source.minDistance = 1;
		source.maxDistance = 100;
		source.rolloffMode = AudioRolloffMode.Linear;
		source.playOnAwake = false;
		source.bypassEffects = true;
		csb.SetAudioSource(source);
		
		
		// Both the body and head colliders below route hits to csb, not to the jeep, so hits on
		// the gunner go to the shooter's behaviour.
		GameObject shooterBody = Utils.FindTransform(m_shooter.transform, "Bip01").gameObject;
		
		AttachRigidBody(shooterBody);
		
		SphereCollider collider = shooterBody.AddComponent<SphereCollider>();
		collider.center = new Vector3(0, 0, 0.03708205f);
		collider.radius = 0.5f;
		collider.gameObject.tag = "Enemy";
		collider.gameObject.layer = LayerMask.NameToLayer("Enemy");
		
		EnemyTargetBehaviour et = shooterBody.AddComponent<EnemyTargetBehaviour>();
		et.bodyPart = HitParametersObject.BodyPart.Body;
		et.enemyBase = csb;
		
		HitEffect he = shooterBody.AddComponent<HitEffect>();
		he.m_hitEffectPrefab = m_enemyHitEffectObject;
		
		GameObject shooterHeadJoint = Utils.FindTransform(shooterBody.transform, "Bip01 Head").gameObject;
		AttachRigidBody(shooterHeadJoint);
		
		SphereCollider colliderHead = shooterHeadJoint.AddComponent<SphereCollider>();
		colliderHead.radius = 0.15f;
		colliderHead.center = new Vector3(-0.07f, 0, 0);
		colliderHead.gameObject.tag = "Enemy Head";
		colliderHead.gameObject.layer = LayerMask.NameToLayer("Enemy");
		
		EnemyTargetBehaviour iet = shooterHeadJoint.AddComponent<EnemyTargetBehaviour>();
		iet.bodyPart = HitParametersObject.BodyPart.Head;
		iet.enemyBase = csb;
		
		he = shooterHeadJoint.AddComponent<HitEffect>();
		he.m_hitEffectPrefab = m_enemyHitEffectObject;
		
		Transform gunSplashPoint = Utils.FindTransform(m_shooter.transform, "dummy_car_fire");
		
		// The flash is spawned at the dummy's pose, turned 90 degrees about its local z axis,
		// parented, then scaled uniformly. Because localScale is set after parenting, a scale of
		// 0.5 means half size relative to the dummy. Without the dummy only a warning is logged
		// and csb.muzzleFlash stays unset.
		if (gunSplashPoint){
			Vector3 rotation = new Vector3(0, 0, 90);
			GameObject splash = (GameObject)GameObject.Instantiate(EnemiesManager.Data.MuzzleFlashPrefab, gunSplashPoint.transform.position, gunSplashPoint.transform.rotation);
			splash.transform.Rotate(rotation); 
			splash.transform.parent = gunSplashPoint.transform;
			splash.transform.localScale = new Vector3(m_muzzleSplashScale, m_muzzleSplashScale, m_muzzleSplashScale);
			csb.muzzleFlash = splash.AddComponent<MuzzleFlash>();
		} else{
			Debug.LogWarning("Can't find Dummy_splash object. Can't add muzzle flash to helicopter's gun");
		}
	}
	
	private void PrepareDriver(){
		m_driver = Utils.FindTransform(this.transform, "jeep_driver").gameObject;
        		
		DriverBehaviour db = m_driver.AddComponent<DriverBehaviour>();
		db.m_jeep = this.gameObject;
		
		// Same audio settings as the shooter, but no clip is assigned here.
		AudioSource source = m_driver.AddComponent<AudioSource>();
		source.minDistance = 1;
		source.maxDistance = 100;
		source.rolloffMode = AudioRolloffMode.Linear;
		source.playOnAwake = false;
        source.bypassEffects = true;
		
		db.SetAudioSource(source);
		
		GameObject driverBody = Utils.FindTransform(m_driver.transform, "Bip01").gameObject;
		
		AttachRigidBody(driverBody);
		
		// Direction 2 aligns the capsule with local Z. With center z 0.35 and height 0.47 it spans
		// z from about 0.115 to 0.585, at radius 0.22.
		CapsuleCollider collider = driverBody.AddComponent<CapsuleCollider>();
		collider.center = new Vector3(0, 0, 0.35f);
		collider.radius = 0.22f;
		collider.height = 0.47f;
		collider.direction = 2;
		collider.gameObject.tag = "Enemy";
		collider.gameObject.layer = LayerMask.NameToLayer("Enemy");
		
		EnemyTargetBehaviour et = driverBody.AddComponent<EnemyTargetBehaviour>();
		et.enemyBase = db;
		et.bodyPart = HitParametersObject.BodyPart.Body;
		
		HitEffect he = driverBody.AddComponent<HitEffect>();
		he.m_hitEffectPrefab = m_enemyHitEffectObject;
		
		GameObject driverHeadJoint = Utils.FindTransform(driverBody.transform, "Bip01 Head").gameObject;
		AttachRigidBody(driverHeadJoint);
		
		SphereCollider colliderHead = driverHeadJoint.AddComponent<SphereCollider>();
		colliderHead.radius = 0.13f;
		colliderHead.center = new Vector3(-0.09f, 0, 0);
		colliderHead.gameObject.tag = "Enemy Head";
		colliderHead.gameObject.layer = LayerMask.NameToLayer("Enemy");
		
		EnemyTargetBehaviour iet = driverHeadJoint.AddComponent<EnemyTargetBehaviour>();
		iet.enemyBase = db;
		iet.bodyPart = HitParametersObject.BodyPart.Head;
		
		he = driverHeadJoint.AddComponent<HitEffect>();
		he.m_hitEffectPrefab = m_enemyHitEffectObject;
	}
	
	/// <summary>
	/// Inserts a pivot between a wheel and its parent: the column sits at the wheel's position with
	/// the parent's rotation, and the wheel is reparented under it. The wheel keeps its world pose,
	/// while turning the column steers it about body-aligned axes. For Wheel_F_L the new object is
	/// "Wheel_F_L Disk Column". The wheel must have a parent.
	/// </summary>
	private GameObject CreateSteerColumn( Transform wheelTransform ){
		GameObject steerColumn = new GameObject(wheelTransform.name + " Disk Column");
		steerColumn.transform.position = wheelTransform.position;
		steerColumn.transform.rotation = wheelTransform.parent.rotation;
		steerColumn.transform.parent = wheelTransform.parent;
		wheelTransform.parent = steerColumn.transform;
		return steerColumn;
	}
	
	public GameObject GetDriver(){
		return m_driver;
	}
	
	public GameObject GetShooter(){
		return m_shooter;
	}
	
	public GameObject GetJeep(){
		return m_jeep;
	}
	
	/// <summary>
	/// The throttle and steer accessors use m_jeepCar, which only the physics setup assigns.
	/// </summary>
	public float GetThrottle(){
		return m_jeepCar.throttle;
	}
	
	public void SetThrottle(float value){
		// Clamped to -1..1, so 1.7 becomes 1 and -3 becomes -1.
		m_jeepCar.throttle = Mathf.Clamp(value, -1.0f, 1.0f);
	}
	
	public float GetSteer(){
		return m_jeepCar.steer;	
	}
	
	public void SetSteer(float value){
		m_jeepCar.steer = Mathf.Clamp(value, -1.0f, 1.0f);
	}
	
	public float GetSqrVelocity(){
		// Squared speed skips the square root, for comparing against squared thresholds.
		return m_jeep.rigidbody.velocity.sqrMagnitude;
	}
	
	public float GetVelocity(){
		return m_jeep.rigidbody.velocity.magnitude;
	}
	
	public void SetDrag(float value ){
		m_jeep.rigidbody.drag = value;
	}
}
