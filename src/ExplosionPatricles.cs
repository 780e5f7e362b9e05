/*
 * Spawns a scaled particle explosion whose parts appear after delays. Awake allocates one runtime
 * slot per configured emitter, and the created arrays mirror the configured arrays index by index.
 * Start makes a hidden, scaled copy of each emitter prefab, then starts one coroutine per copy
 * that shows it after its delay. Outside debug mode, the longest prefab particle lifetime sets how
 * long this object lives. In debug mode it creates and shows a new set every few seconds.
 */
using UnityEngine;
using System.Collections;

public class ExplosionPatricles : MonoBehaviour
{
	[System.Serializable]
	public class ExplosionPart
	{
		public GameObject explosionObject;
		public float delay;
		public float yOffset = 0;//some smoke is created above ground
	}
	
	public ExplosionPart[] explosionEmitters = new ExplosionPart[0];
	public ExplosionPart[] smokeEmitters = new ExplosionPart[0];
	float maxTime = 0;
	
	//Debug parameters
	public bool isDebug = false;
	public float scale = 1.0f;
	float curTime = 0;
	float delayTime = 4;
	
	private ExplosionPart []createdExplosionEmitters;
	private ExplosionPart[]createdSmokeEmitters;
	
	void Awake()
	{
		// Lifts the object slightly above its placed position before any emitter copies are
		// spawned from it.
		transform.position += 0.001f * Vector3.up;
		createdExplosionEmitters = new ExplosionPart[explosionEmitters.Length];
		createdSmokeEmitters = new ExplosionPart[smokeEmitters.Length];
		for(int i=0;i<createdExplosionEmitters.Length;i++)
		{
			createdExplosionEmitters[i] = new ExplosionPart();
		}
		for(int i=0;i<createdSmokeEmitters.Length;i++)
		{
			createdSmokeEmitters[i] = new ExplosionPart();
		}
	}
	
	// Use this for initialization
	void Start () {
		// A scale of zero or below falls back to 1, so every size, velocity and force multiplier
		// stays positive.
		if(scale <= 0)
			scale = 1;
		CreateExplosion();
		ShowExplosion();
	}
	
	// Update is called once per frame
	void Update () {
		if(isDebug)
		{
			// Every delayTime seconds (4 by default), a new set of copies is created and shown.
			if(Time.time - curTime > delayTime)
			{
				curTime = Time.time;
				if(isDebug)
					CreateExplosion();
				ShowExplosion();
			}
		}
	}
	
	void CreateExplosion()
	{
		for(int i=0;i<explosionEmitters.Length;i++)
		{
			createdExplosionEmitters[i].explosionObject = CreateExplosionObject(explosionEmitters[i]);
			createdExplosionEmitters[i].explosionObject.SetActiveRecursively(false);
			createdExplosionEmitters[i].delay = explosionEmitters[i].delay;
			
			// maxTime only grows, taking each prefab's maxEnergy; prefabs without a particle
			// emitter add nothing.
			if(explosionEmitters[i].explosionObject.particleEmitter)
				maxTime = Mathf.Max(maxTime,explosionEmitters[i].explosionObject.particleEmitter.maxEnergy);
		}
		for(int i=0;i<smokeEmitters.Length;i++)
		{
			createdSmokeEmitters[i].explosionObject = CreateExplosionObject(smokeEmitters[i]);
			createdSmokeEmitters[i].explosionObject.SetActiveRecursively(false);
			createdSmokeEmitters[i].delay = smokeEmitters[i].delay;
			
			if(smokeEmitters[i].explosionObject.particleEmitter)
				maxTime = Mathf.Max(maxTime,smokeEmitters[i].explosionObject.particleEmitter.maxEnergy);
		}
	}
	
	GameObject CreateExplosionObject(ExplosionPart explosionPart)
	{
		// Each copy sits at this object's position raised by yOffset, so a yOffset of 2 puts it
		// two units up; scale then multiplies its sizes, velocities and forces, so a scale of 2
		// doubles each.
		GameObject emitterObject = (GameObject)Instantiate(explosionPart.explosionObject,transform.position + Vector3.up * explosionPart.yOffset,Quaternion.identity);
		emitterObject.particleEmitter.maxSize *= scale;
		emitterObject.particleEmitter.minSize *= scale;
		emitterObject.particleEmitter.worldVelocity *= scale;
		emitterObject.particleEmitter.localVelocity *= scale;
		emitterObject.particleEmitter.rndVelocity *= scale;
		ParticleRenderer rend = (ParticleRenderer)emitterObject.renderer;
		rend.maxParticleSize *= scale;
		ParticleAnimator anim = emitterObject.particleEmitter.transform.GetComponent<ParticleAnimator>();
		anim.rndForce = anim.rndForce * scale;
		anim.force = anim.force * scale;
		
		return emitterObject;
	}
	
	void ShowExplosion()
	{
		for(int i=0;i<createdExplosionEmitters.Length;i++)
		{
			StartCoroutine(ShowDelayed(createdExplosionEmitters[i]));
		}
		for(int i=0;i<createdSmokeEmitters.Length;i++)
		{
			StartCoroutine(ShowDelayed(createdSmokeEmitters[i]));
		}
		
		// This object is destroyed only outside debug mode, maxTime plus half a second after the
		// copies are scheduled.
		if(!isDebug)
			Destroy(gameObject,maxTime + 0.5f);
	}
	
	IEnumerator ShowDelayed(ExplosionPart explosionPart)
	{
		yield return new WaitForSeconds(explosionPart.delay);
		explosionPart.explosionObject.SetActiveRecursively(true);
	}
}
