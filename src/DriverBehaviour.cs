/*
 * Models a jeep's driver as a damageable target. OnHit subtracts body damage or headshot-scaled
 * damage, and the first hit that takes health to zero or below runs DoDeath. DoDeath plays the
 * death clip and a sound chosen from the hit, records kill statistics and events, then starts a
 * coroutine that stops the jeep once the clip ends. DoDrive moves the state from None to Idle, and
 * SetAudioSource must supply a source before any killing hit.
 */
using UnityEngine;
using System.Collections;

public class DriverBehaviour : MonoBehaviour, IEnemyTarget
{
	private const string deathAnimation = "driver_death";
	private const string driveAnimation = "driver_idle";

	public enum State
	{
		None = -1,
		Idle = 0,
		Dying
	}

	public State m_state;

	private float m_startHealth;
	/// <summary>
	/// This field is private and not serialized, so Awake copies this default of 25 into
	/// m_startHealth unless SetHealth later replaces both.
	/// </summary>
	private float m_health = 25;
	
	private GameObject m_driver;
	private Transform m_driverHeadTransform;
	public GameObject m_jeep;
	private AudioSource m_audio;
	
	public void SetAudioSource( AudioSource audioSource )
	{
		m_audio = audioSource;
	}
	
	void Awake ()
	{
		m_startHealth = m_health;
		
		m_driver = Utils.FindTransform(transform, "jeep_driver").gameObject;
		m_driverHeadTransform = Utils.FindTransform(m_driver.transform, "Bip01 Head");
		m_state = State.None;
	}
	
	public Vector3 GetHeadPosition()
	{
		return m_driverHeadTransform.position;
	}

	public float GetHealthPercentage(){ return m_health / GetStartHealth(); }
	public float GetStartHealth(){ return m_startHealth; }
	public void SetHealth( float value )
	{
		// Sets current and start health together, so the percentage returns to 1. For example,
		// SetHealth(40) followed by a 10-damage body hit gives 30/40 = 0.75.
		m_health = m_startHealth = value;
	}
	
	public void OnHit( HitParametersObject hitParams )
	{
		// Hits after death are ignored, so the kill statistics and the death sound fire only once.
		if( m_state == State.Dying )
			return;

		float damage = hitParams.m_damage;
		switch( hitParams.m_bodyPart )
		{
		case HitParametersObject.BodyPart.Head:
			// This scaled local value feeds only the debug damage readout; health is reduced
			// separately on the next line.
			damage *= hitParams.m_weaponParameters.m_damageHeadshotCoef;
			m_health -= hitParams.m_damage * hitParams.m_weaponParameters.m_damageHeadshotCoef;
			if( m_health <= 0 )
			{
				GameStatistics.addValue("headshots");
				GameplayManager.m_Instance.ProcessGameEvent(GameplayManager.GameEvent.Headshot);
			}
			break;
		case HitParametersObject.BodyPart.Body:
			m_health -= hitParams.m_damage;
			break;
		}
		
		if( m_health <= 0 )
		{
			DoDeath( hitParams );
		}

		if( Debug.isDebugBuild )
			Utils.ShowEnemiesDamage( transform.position, damage );
	}

	public bool Dead()
	{
		return m_state == State.Dying;
	}
	
	public void DoDrive()
	{
		m_state = State.Idle;
		
		string animName = driveAnimation;
		m_driver.animation.Play(animName);
	}
	
	void DoDeath( HitParametersObject hitParams )
	{
		m_state = State.Dying;
		
		string animName = deathAnimation;
		m_driver.animation.Play(animName);
		
		AudioClip soundToPlay = EnemiesManager.Data.BulletDieSound;
		if( hitParams.m_isAreaHit )
			soundToPlay = EnemiesManager.Data.ExplodeDieSound;
		else if( hitParams.m_weaponType == WeaponParameters.WeaponType.SniperRifle && hitParams.m_bodyPart == HitParametersObject.BodyPart.Head )
			soundToPlay = EnemiesManager.Data.HeadshotDieSound;
		
		m_audio.clip = soundToPlay;
		m_audio.Play();
		
		GameStatistics.addValue("kills");
		GameStatistics.addKillByWeapon(hitParams.m_weaponType);
		
		GameplayManager.m_Instance.ProcessGameEvent(GameplayManager.GameEvent.EnemyHumanKilled);
		
		// Waits for the length of the death clip before stopping the jeep, so the car keeps moving
		// while the driver dies.
		StartCoroutine( StopJeepAfterDeath(m_driver.animation[animName].length));
	}

	IEnumerator StopJeepAfterDeath( float time )
	{
		yield return new WaitForSeconds(time);
		
		// DontRequireReceiver means no error is raised if nothing on the jeep handles OnStopCar.
		m_jeep.SendMessage("OnStopCar", SendMessageOptions.DontRequireReceiver);
	}
}
