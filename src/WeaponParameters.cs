/*
 * Holds every tuning value for one weapon as an asset: firing mode, ammo and clip sizes, spread
 * (wander), damage, field of view, sensitivity, sounds and projectile launch settings. duplicate
 * creates a fresh instance and fills it through copyFrom. updateFromConfig overwrites a subset of
 * fields from the config entry for a weapon id. After a copy, value fields are independent, while
 * asset fields such as sounds and crosshairs refer to the same objects as the source.
 */
using UnityEngine;

public class WeaponParameters : ScriptableObject
{
	/// <summary>
	/// COUNT comes after the real types, so its value (5) equals their number.
	/// </summary>
	public enum WeaponType { Gun, LTS, Launcher, Shotgun, SniperRifle, COUNT };	
	public enum LaunchPathType { DIRECT, SPLINE };

	public WeaponType		m_weaponType		= WeaponType.Gun;	
	public bool m_canTagEnemies					= true;	
	public bool	m_shootByReleaseFireButton		= false;		
	public HUD_Crosshair	m_Crosshair;
	public bool	m_hasScope						= false;
	public HUD_Crosshair	m_scopeCrosshair;
	public bool m_hasInfiniteAmmo				= false;
	public bool m_isFullAutomatic				= true;	
	public bool m_ignoreCollisions				= false;
	public bool m_isSelfGuided					= false;
	public bool m_isSeflGuidedTargetedToHead	= false;
	public float m_selfGuidedScreenRadius		= 150.0f;
	public float m_selfGuidedRandom		        = 0.5f;
	public bool m_selfGuidedIgnoreCivilians     = false;
	public float m_wanderCoefMin				= 0.01f;
	public float m_wanderCoefMax				= 0.2f;
	public float m_aimingWanderCoefMin			= 0.01f;
	public float m_aimingWanderCoefMax			= 0.1f;
	/// <summary>
	/// m_clipSize and m_maxBulletsCount together feed clipCountMax below.
	/// </summary>
	public int m_shotCount						= 1;
	public int m_clipSize						= 10;
	public int m_bulletsCount					= 30;
	public int m_maxBulletsCount				= 10000;
	public float m_effectiveRange1				= 100;
	public float m_effectiveRange2				= 200;
	public float m_shotDuration					= 0.1f;		
	public float m_reloadTime					= 2.0f;
	public float m_damage1						= 1;
	public float m_damage2						= 1;
	public float m_damageHeadshotCoef			= 10;
	public float m_fov							= 45;
	public float m_aimingFov					= 35;
	public AudioClip m_shootSound;
	public AudioClip m_reloadSound;
	public AudioClip m_scopeOnSound;
	public AudioClip m_scopeOffSound;
	public AudioSource m_explosionSoundPrefab;		
	public bool	 m_hidePlayerInScope			= false;
	public bool HidePlayerInScope { get { return m_hidePlayerInScope; } }

	public float m_wanderIncreasingStep			= 0.01f;
	public float m_wanderDecreaseFullTime		= 0.5f;
	//How long do we wait until the wander angle begin decreasing
	public float m_wanderTimeBeforeReset		= 0.4f;


	public float m_sensitivityX					= 0.085f;
	public float m_sensitivityY					= 0.085f;
	public float m_sensitivityAimingX			= 0.045f;
	public float m_sensitivityAimingY			= 0.045f;
	public GameObject m_trailObject;
	public Projectile m_projectile;
	public float m_projectileInitialSpeed		= 10;
	public LaunchPathType m_launchPathType 		= LaunchPathType.SPLINE;
	public Material m_launchPathMaterial;
	public float m_launchPathStartWidth			= 0.05f;
	public float m_launchPathEndWidth			= 0.3f;
	public Vector3 m_launchAngleDelta			= new Vector3( -15, 0, 0 );
	
	public float m_refillOneAmmoTime			= 5;
	
	/// <summary>
	/// This is the number of clips needed to hold the maximum ammo, rounded up. For example, 10000
	/// / 10 gives 1000, and 25 / 10 gives 2.5, which becomes 3. The float division keeps the
	/// fraction that integer division would drop before rounding.
	/// </summary>
	public int clipCountMax { get { return Mathf.CeilToInt( (float)m_maxBulletsCount / (float)m_clipSize );	} }
	
	/// <summary>
	/// Awake does nothing here, so all starting values come from the field initializers and the
	/// serialized asset data.
	/// </summary>
	void Awake()
	{
	}

	/// <summary>
	/// Copies each field of origObj onto this instance, and ignores null or self. Numbers, flags,
	/// enums and the Vector3 are copied as values. Crosshairs, sounds, the trail object, the
	/// projectile and the material are assigned by reference, so both instances point at the same
	/// assets. A field added to the class needs a line here too, or duplicate will leave it at its
	/// initializer value.
	/// </summary>
	public void copyFrom( WeaponParameters origObj )
	{
		if ( origObj == null || origObj == this )
		{
			return;
		}
		
		m_weaponType		= origObj.m_weaponType;
		m_canTagEnemies		= origObj.m_canTagEnemies;
		m_shootByReleaseFireButton	= origObj.m_shootByReleaseFireButton;
		m_Crosshair			= origObj.m_Crosshair;
		m_hasScope			= origObj.m_hasScope;
		m_scopeCrosshair	= origObj.m_scopeCrosshair;
		m_hasInfiniteAmmo	= origObj.m_hasInfiniteAmmo;
		m_isFullAutomatic	= origObj.m_isFullAutomatic;
		m_ignoreCollisions	= origObj.m_ignoreCollisions;
		m_isSelfGuided		= origObj.m_isSelfGuided;
		m_isSeflGuidedTargetedToHead = origObj.m_isSeflGuidedTargetedToHead;
		m_selfGuidedScreenRadius= origObj.m_selfGuidedScreenRadius;
		m_selfGuidedRandom	= origObj.m_selfGuidedRandom;
		m_selfGuidedIgnoreCivilians = origObj.m_selfGuidedIgnoreCivilians;
		m_wanderCoefMin		= origObj.m_wanderCoefMin;
		m_wanderCoefMax		= origObj.m_wanderCoefMax;
		m_aimingWanderCoefMin = origObj.m_aimingWanderCoefMin;
		m_aimingWanderCoefMax = origObj.m_aimingWanderCoefMax;
		m_shotCount			= origObj.m_shotCount;
		m_clipSize			= origObj.m_clipSize;
		m_bulletsCount		= origObj.m_bulletsCount;
		m_maxBulletsCount   = origObj.m_maxBulletsCount;
		m_effectiveRange1	= origObj.m_effectiveRange1;
		m_effectiveRange2	= origObj.m_effectiveRange2;
		m_shotDuration		= origObj.m_shotDuration;
		m_reloadTime		= origObj.m_reloadTime;
		m_damage1			= origObj.m_damage1;
		m_damage2			= origObj.m_damage2;
		m_damageHeadshotCoef = origObj.m_damageHeadshotCoef;
		m_fov				= origObj.m_fov;
		m_aimingFov			= origObj.m_aimingFov;
		m_shootSound		= origObj.m_shootSound;
		m_reloadSound		= origObj.m_reloadSound;
		m_scopeOnSound		= origObj.m_scopeOnSound;
		m_scopeOffSound		= origObj.m_scopeOffSound;
		m_explosionSoundPrefab = origObj.m_explosionSoundPrefab;
		m_wanderIncreasingStep = origObj.m_wanderIncreasingStep;
		m_wanderDecreaseFullTime = origObj.m_wanderDecreaseFullTime;
		//How long do we wait until the wander angle begin decreasing
		m_wanderTimeBeforeReset = origObj.m_wanderTimeBeforeReset;
		m_sensitivityX			= origObj.m_sensitivityX;
		m_sensitivityY			= origObj.m_sensitivityY;
		m_sensitivityAimingX	= origObj.m_sensitivityAimingX;
		m_sensitivityAimingY= origObj.m_sensitivityAimingY;
		m_trailObject		= origObj.m_trailObject;
		m_projectile		= origObj.m_projectile;
		m_projectileInitialSpeed = origObj.m_projectileInitialSpeed;
		m_refillOneAmmoTime	= origObj.m_refillOneAmmoTime;
		m_launchPathType	= origObj.m_launchPathType;
		m_launchPathMaterial = origObj.m_launchPathMaterial;
		m_launchPathStartWidth = origObj.m_launchPathStartWidth;
		m_launchPathEndWidth = origObj.m_launchPathEndWidth;
		m_launchAngleDelta = origObj.m_launchAngleDelta;
		m_hidePlayerInScope = origObj.m_hidePlayerInScope;
	}
	
	/// <summary>
	/// weaponId must match a config entry, because the looked-up item is used directly. Each field
	/// is passed by ref under its own name as the key, so the item can overwrite it in place.
	/// Weapon type, crosshairs, sounds, trail, projectile, launch path type, launch path material
	/// and launch angle are not touched here. Those fields keep whatever the asset or copyFrom gave
	/// them.
	/// </summary>
	public void updateFromConfig( string weaponId )
	{
		CfgWeaponItem weaponCfg = Config.weaponsCollection.GetItemByID( weaponId );	
		weaponCfg.updateBoolParameter( "m_canTagEnemies", ref m_canTagEnemies );	
		weaponCfg.updateBoolParameter( "m_shootByReleaseFireButton", ref m_shootByReleaseFireButton );		
		weaponCfg.updateBoolParameter( "m_hasScope", ref m_hasScope );				
		weaponCfg.updateBoolParameter( "m_hasInfiniteAmmo", ref m_hasInfiniteAmmo );		
		weaponCfg.updateBoolParameter( "m_isFullAutomatic",ref m_isFullAutomatic );
		weaponCfg.updateBoolParameter( "m_ignoreCollisions", ref m_ignoreCollisions );
		
		weaponCfg.updateBoolParameter( "m_isSelfGuided", ref m_isSelfGuided );
		weaponCfg.updateBoolParameter( "m_isSeflGuidedTargetedToHead", ref m_isSeflGuidedTargetedToHead );		
		weaponCfg.updateFloatParameter( "m_selfGuidedScreenRadius", ref m_selfGuidedScreenRadius );
		weaponCfg.updateFloatParameter( "m_selfGuidedRandom", ref m_selfGuidedRandom );		
		weaponCfg.updateBoolParameter( "m_selfGuidedIgnoreCivilians", ref m_selfGuidedIgnoreCivilians );		
		weaponCfg.updateFloatParameter( "m_wanderCoefMin", ref m_wanderCoefMin );		
		weaponCfg.updateFloatParameter( "m_wanderCoefMax", ref m_wanderCoefMax );
		weaponCfg.updateFloatParameter( "m_aimingWanderCoefMin", ref m_aimingWanderCoefMin );
		weaponCfg.updateFloatParameter( "m_aimingWanderCoefMax", ref m_aimingWanderCoefMax );
		weaponCfg.updateIntParameter( "m_shotCount", ref m_shotCount );		
		weaponCfg.updateIntParameter( "m_clipSize", ref m_clipSize );		
		weaponCfg.updateIntParameter( "m_bulletsCount", ref m_bulletsCount );		
		weaponCfg.updateIntParameter( "m_maxBulletsCount", ref m_maxBulletsCount );		
		weaponCfg.updateFloatParameter( "m_effectiveRange1", ref m_effectiveRange1 );		
		weaponCfg.updateFloatParameter( "m_effectiveRange2", ref m_effectiveRange2 );		
		weaponCfg.updateFloatParameter( "m_shotDuration", ref m_shotDuration );		
		weaponCfg.updateFloatParameter( "m_reloadTime", ref m_reloadTime );		
		weaponCfg.updateFloatParameter( "m_damage1", ref m_damage1 );	
		weaponCfg.updateFloatParameter( "m_damage2", ref m_damage2 );			
		weaponCfg.updateFloatParameter( "m_damageHeadshotCoef", ref m_damageHeadshotCoef );		
		weaponCfg.updateFloatParameter( "m_fov", ref m_fov );				
		weaponCfg.updateFloatParameter( "m_aimingFov", ref m_aimingFov );
		weaponCfg.updateFloatParameter( "m_wanderIncreasingStep", ref m_wanderIncreasingStep );		
		weaponCfg.updateFloatParameter( "m_wanderDecreaseFullTime", ref m_wanderDecreaseFullTime );		
		weaponCfg.updateFloatParameter( "m_wanderTimeBeforeResetWander", ref m_wanderTimeBeforeReset );		
		weaponCfg.updateFloatParameter( "m_sensitivityX", ref m_sensitivityX );		
		weaponCfg.updateFloatParameter( "m_sensitivityY", ref m_sensitivityY );	
		weaponCfg.updateFloatParameter( "m_sensitivityAimingX", ref m_sensitivityAimingX );	
		weaponCfg.updateFloatParameter( "m_sensitivityAimingY", ref m_sensitivityAimingY );			
		weaponCfg.updateFloatParameter( "m_projectileInitialSpeed", ref m_projectileInitialSpeed );					
		weaponCfg.updateFloatParameter( "m_refillOneAmmoTime", ref m_refillOneAmmoTime );	
		weaponCfg.updateFloatParameter( "m_launchPathStartWidth", ref m_launchPathStartWidth );
		weaponCfg.updateFloatParameter( "m_launchPathEndWidth", ref m_launchPathEndWidth );									
		weaponCfg.updateBoolParameter( "m_hidePlayerInScope", ref m_hidePlayerInScope );	
	}

	public WeaponParameters duplicate()
	{
		// Creates the instance by class name, so the string must match the class. copyFrom then
		// fills every field. The result is a new in-memory object, not a saved asset, and changing
		// its value fields leaves this one as it is.
		WeaponParameters result = (WeaponParameters)ScriptableObject.CreateInstance("WeaponParameters");
		result.copyFrom( this );
		return result;
	}
}
