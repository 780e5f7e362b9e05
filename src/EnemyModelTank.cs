/*
 * Builds a tank enemy at spawn. OnInstantiate stores the model and makes the hull a hittable part.
 * It then adds a TankControllerScript, fed with track objects, wheels and suspension bones found
 * by name, plus a heavy non-kinematic Rigidbody. The getters afterwards read the controller's
 * readiness, the model transform and the body's centre of mass.
 */
using UnityEngine;

public class EnemyModelTank : EnemyModel
{		
	public EnemyModelDataTank m_modelData;
	
	public GameObject m_hitEffectObject;
	
	private GameObject m_tank;
	
	private TankControllerScript m_tankController;
	
	public override EnemyModelData ModelData(){
		return m_modelData;
	}
	
	protected override void OnInstantiate (GameObject model, EnemyTypeData.ThreatStatusType threatStatus)
	{
		// Set first, because CreateTankPhysics adds the controller and the Rigidbody to m_tank.
		m_tank = model;
		PrepareTankBody();
		CreateTankPhysics();
	}
	
	private void PrepareTankBody(){
		GameObject bottom = Utils.FindTransform(this.transform, "hull").gameObject;
		
		MeshCollider collider = bottom.AddComponent<MeshCollider>();
		// A convex hull collider on the Enemy tag and layer. Hits forward to the
		// EnemyBehaviourTank on this object, or are dropped if none is found.
		collider.convex = true;
		collider.gameObject.tag = "Enemy";
		collider.gameObject.layer = LayerMask.NameToLayer("Enemy");
		
		EnemyTargetBehaviour et = bottom.AddComponent<EnemyTargetBehaviour>();
		et.bodyPart = HitParametersObject.BodyPart.Body;
		et.enemyBase = GetComponent<EnemyBehaviourTank>();
		
		HitEffect he = bottom.AddComponent<HitEffect>();
		he.m_hitEffectPrefab = m_hitEffectObject;
	}
	
	private void CreateTankPhysics(){	
		GameObject leftTrack = Utils.FindTransform(this.transform, "Track_line_left").gameObject;
		GameObject rightTrack = Utils.FindTransform(this.transform, "Track_line_right").gameObject;
		
		Transform[] leftTrackUpperWheels = new Transform[2];
		Transform[] rightTrackUpperWheels = new Transform[2];
		
		Transform[] leftTrackWheels = new Transform[7];
		Transform[] rightTrackWheels = new Transform[7];
		
		Transform[] leftTrackBones = new Transform[7];
		Transform[] rightTrackBones = new Transform[7];
		
		// Names are built as a literal 0 plus a one-based index: i = 0 gives Upper_wheel01_left
		// and i = 6 gives rowheel_07_left. Array slots follow that order, with 2 upper wheels and
		// 7 rowheels and bones per side.
		for (int i = 0; i < 2; ++i){
			string index = (i + 1).ToString();
			leftTrackUpperWheels[i] = Utils.FindTransform( this.transform, "Upper_wheel0" + index + "_left");
			rightTrackUpperWheels[i] = Utils.FindTransform( this.transform, "Upper_wheel0" + index + "_right");
		}
		
		for (int i = 0; i < 7; ++i){
			string index = (i + 1).ToString();
			leftTrackWheels[i] = Utils.FindTransform( this.transform, "rowheel_0" + index + "_left");
			rightTrackWheels[i] = Utils.FindTransform( this.transform, "rowheel_0" + index + "_right");
		}
		
		for (int i = 0; i < 7; ++i){
			string index = (i + 1).ToString();
			leftTrackBones[i] = Utils.FindTransform( this.transform, "Suspension_bone0" + index + "_left");
			rightTrackBones[i] = Utils.FindTransform( this.transform, "Suspension_bone0" + index + "_right");
		}	
		
		m_tankController = m_tank.AddComponent<TankControllerScript>();
		
		m_tankController.leftTrack = leftTrack;
		m_tankController.leftTrackUpperWheels = leftTrackUpperWheels;
		m_tankController.leftTrackWheels = leftTrackWheels;
		m_tankController.leftTrackBones = leftTrackBones;
		
		m_tankController.rightTrack = rightTrack;
		m_tankController.rightTrackUpperWheels = rightTrackUpperWheels;
		m_tankController.rightTrackWheels = rightTrackWheels;
		m_tankController.rightTrackBones = rightTrackBones;
		
		Rigidbody rigidBody = m_tank.AddComponent<Rigidbody>();
		
		// Mass is 30000, fifteen times the jeep's 2000, with continuous detection for fast
		// contacts.
		rigidBody.mass = 30000;
		rigidBody.useGravity = true;
		rigidBody.isKinematic = false;
		rigidBody.collisionDetectionMode = CollisionDetectionMode.Continuous;
	}
	
	public bool IsTankCreated(){
		return m_tankController.IsTankCreated();
	}
	
	public Transform GetModelTransform(){
		return m_tank.transform;
	}
	
	/// <summary>
	/// Reads the Rigidbody added in CreateTankPhysics, so it is valid only after OnInstantiate.
	/// </summary>
	public Vector3 GetWorldCenterOfMass(){
		return m_tank.rigidbody.worldCenterOfMass;
	}
}
