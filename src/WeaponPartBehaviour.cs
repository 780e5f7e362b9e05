/*
 * Lets a weapon attachment adjust its weapon's parameters. init, called from outside, loads and
 * mounts the part's model and searches the ancestors for a WeaponBehaviour. Start then applies
 * each non-empty override to that weapon's current WeaponParameters and disables the component.
 * Numeric overrides are text, so a field can either set a value or change the current one relative
 * to what it was.
 */
using System;
using UnityEngine;

public class WeaponPartBehaviour : MonoBehaviour
{
	/// <summary>
	/// m_model is appended to this Resources path, so a model named "Scope01" loads
	/// "WeaponPart/models/Scope01".
	/// </summary>
	private static string PART_ASSET_PREFIX = "WeaponPart/models/";
	public string m_model;
	
	/// <summary>
	/// Set by init's ancestor search. It stays null when no ancestor has a WeaponBehaviour, and
	/// then Start applies nothing.
	/// </summary>
	protected WeaponBehaviour m_weapon;

	/// <summary>
	/// The string fields are overrides, and null or blank keeps the weapon's value. Bool fields
	/// take "true" or "false". Numeric fields take a plain number to set the value, or +n, -n or *n
	/// to change it. Asset fields override only when they are assigned.
	/// </summary>
	public string m_boolCanTagEnemies;
	public string m_boolShootByReleaseFireButton;
	public HUD_Crosshair	m_Crosshair;
	public string m_boolHasScope;
	public HUD_Crosshair	m_scopeCrosshair;
	public string m_boolIsFullAutomatic;
	public string m_boolHasInfiniteAmmo;
	public string m_boolIsSelfGuided;
	public string m_selfGuidedScreenRadius;
	public string m_wanderCoefMin;
	public string m_wanderCoefMax;
	public string m_aimingWanderCoefMin;
	public string m_aimingWanderCoefMax;
	public string m_shotCount;
	public string m_clipSize;
	public string m_bulletsCount;
	public string m_maxBulletsCount;
	public string m_effectiveRange1;
	public string m_effectiveRange2;
	public string m_shotDuration;
	public string m_damage1;
	public string m_damage2;
	public string m_damageHeadshotCoef;
	public string m_fov;
	public string m_aimingFov;
	public AudioClip m_shootSound;
	public AudioClip m_reloadSound;

	public string m_wanderIncreasingStep;
	public string m_wanderTimeBeforeReset;
	public string m_wanderDecreaseFullTime;

	public string m_sensitivityX;
	public string m_sensitivityY;
	public string m_sensitivityAimingX;
	public string m_sensitivityAimingY;
	public GameObject m_trailObject;
	public Projectile m_projectile;
	public string m_projectileInitialSpeed;
	public Material m_launchPathMaterial;
	public string m_refillOneAmmoTime;

	public string m_boolHidePlayerInScope = null;
	
	void Awake()
	{
	}

	void Start()
	{
		// m_weapon is assigned in init, so init must run before this Start for any override to
		// take effect.
		if ( m_weapon != null )
		{
			WeaponParameters weaponP = m_weapon.getCurrentParams();

			updateBoolValue( m_boolCanTagEnemies, ref weaponP.m_canTagEnemies );
			updateBoolValue( m_boolShootByReleaseFireButton, ref weaponP.m_shootByReleaseFireButton );
			
			if ( m_Crosshair != null )
			{
				weaponP.m_Crosshair = m_Crosshair;
			}
			if ( m_scopeCrosshair != null )
			{
				weaponP.m_scopeCrosshair = m_scopeCrosshair;
			}
			updateBoolValue( m_boolHasScope, ref weaponP.m_hasScope );			
			updateBoolValue( m_boolHasInfiniteAmmo, ref weaponP.m_hasInfiniteAmmo );	
			updateBoolValue( m_boolIsFullAutomatic, ref weaponP.m_isFullAutomatic );			
			updateBoolValue( m_boolIsSelfGuided, ref weaponP.m_isSelfGuided );			
			updateFloatValue( m_selfGuidedScreenRadius, ref weaponP.m_selfGuidedScreenRadius );			
			updateFloatValue( m_wanderCoefMin, ref weaponP.m_wanderCoefMin );			
			updateFloatValue( m_wanderCoefMax, ref weaponP.m_wanderCoefMax );		
			updateFloatValue( m_aimingWanderCoefMin, ref weaponP.m_aimingWanderCoefMin );
			updateFloatValue( m_aimingWanderCoefMax, ref weaponP.m_aimingWanderCoefMax );
			updateIntValue( m_shotCount, ref weaponP.m_shotCount );			
			updateIntValue( m_clipSize, ref weaponP.m_clipSize );
			updateIntValue( m_bulletsCount, ref weaponP.m_bulletsCount );
			updateIntValue( m_maxBulletsCount, ref weaponP.m_maxBulletsCount );			
			updateFloatValue( m_effectiveRange1, ref weaponP.m_effectiveRange1 );			
			updateFloatValue( m_effectiveRange2, ref weaponP.m_effectiveRange2 );			
			updateFloatValue( m_shotDuration, ref weaponP.m_shotDuration );		
			updateFloatValue( m_damage1, ref weaponP.m_damage1 );
			updateFloatValue( m_damage2, ref weaponP.m_damage2 );			
			updateFloatValue( m_damageHeadshotCoef, ref weaponP.m_damageHeadshotCoef );			
			updateFloatValue( m_fov, ref weaponP.m_fov );	
			updateFloatValue( m_aimingFov, ref weaponP.m_aimingFov );	
			if ( m_shootSound != null )
			{
				weaponP.m_shootSound = m_shootSound;
			}
			if ( m_reloadSound != null )
			{
				weaponP.m_reloadSound = m_reloadSound;
			}
			updateFloatValue( m_wanderIncreasingStep, ref weaponP.m_wanderIncreasingStep );
			updateFloatValue( m_wanderTimeBeforeReset, ref weaponP.m_wanderTimeBeforeReset );	
			updateFloatValue( m_wanderDecreaseFullTime, ref weaponP.m_wanderDecreaseFullTime );	
			updateFloatValue( m_sensitivityX, ref weaponP.m_sensitivityX );			
			updateFloatValue( m_sensitivityY, ref weaponP.m_sensitivityY );	
			updateFloatValue( m_sensitivityAimingX, ref weaponP.m_sensitivityAimingX );		
			updateFloatValue( m_sensitivityAimingY, ref weaponP.m_sensitivityAimingY );							
			if ( m_trailObject != null ) 
			{	
				weaponP.m_trailObject = m_trailObject;	
			}
			if ( m_projectile != null ) 
			{	
				weaponP.m_projectile = m_projectile;	
			}			
			updateFloatValue( m_projectileInitialSpeed, ref weaponP.m_projectileInitialSpeed );						
			updateFloatValue( m_refillOneAmmoTime, ref weaponP.m_refillOneAmmoTime );				
			if( m_launchPathMaterial != null )
			{
				weaponP.m_launchPathMaterial = m_launchPathMaterial;
			}
			updateBoolValue( m_boolHidePlayerInScope, ref weaponP.m_hidePlayerInScope );
		}
		
		// The component turns itself off whether or not a weapon was found, so the overrides are
		// applied once.
		enabled = false;
	}

	public virtual void init()
	{
		// Resources.Load returns null when no asset exists at the path. The else branch logs that
		// case, and the weapon search below still runs.
		GameObject modelObject = Resources.Load( PART_ASSET_PREFIX + m_model ) as GameObject;
		if ( modelObject != null )
		{
			modelObject = Instantiate( modelObject ) as GameObject;
			if ( modelObject != null )
			{
				// The model is parented at the local origin with no rotation, so it sits exactly
				// on this part's transform.
				modelObject.transform.parent = this.gameObject.transform;
				modelObject.transform.localPosition = Vector3.zero;
				modelObject.transform.localRotation = Quaternion.identity;
			}
		}
		else
		{
			Debug.Log("ERROR in WeaponPartBehaviour::Start() Part model not found. Asset = " + m_model );
		}

		Transform parent = this.transform;
		
		// The search starts at the parent, never this object, and climbs one level per pass. It
		// stops at the first WeaponBehaviour or when it runs past the root. For part → mount →
		// weapon, it checks mount first, then weapon.
		do
		{
			Transform upParent = parent.parent;
			if ( upParent == null )
			{
				break;
			}
			
			m_weapon = upParent.GetComponent<WeaponBehaviour>();
			parent = upParent;
		}
		while( m_weapon == null );
		
		if ( m_weapon == null )
		{
			Debug.Log("ERROR in WeaponPartBehaviour::init()!!!!!!!!! WeaponBehaviour doesn't found");
		}
	}

	/// <summary>
	/// The trimmed text picks the operation by its first character: "+2" adds 2, "-2" subtracts 2,
	/// "*1.5" multiplies, and anything else, such as "12", replaces the value. Null, blank or
	/// unparseable text leaves val unchanged. float.TryParse uses the current culture's number
	/// format.
	/// </summary>
	public static void updateFloatValue( string str, ref float val )
	{
		if ( str == null || str.Trim().Length == 0 )
			return;
			
		str = str.Trim();
		
		char c = str.Substring( 0, 1 )[ 0 ];
		float fValue;		
		switch( c )
		{
			case '+':
				if ( float.TryParse( str.Substring( 1 ), out fValue ) )
				{
					val += fValue;
				}
				break;
			case '-':
				if ( float.TryParse( str.Substring( 1 ), out fValue ) )
				{
					val -= fValue;
				}
				break;
			case '*':
				if ( float.TryParse( str.Substring( 1 ), out fValue ) )
				{
					val *= fValue;
				}
				break;
			default:
				if ( float.TryParse( str, out fValue ) )
				{
					val = fValue;
				}				
				break;
		}

	}

	/// <summary>
	/// Uses the same rules as updateFloatValue, but the number is parsed as a float and cast to
	/// int, which truncates toward zero. For example, "+2.7" adds 2 and "12.9" sets 12.
	/// </summary>
	public static void updateIntValue( string str, ref int val )
	{
		if ( str == null || str.Trim().Length == 0 )
			return;
			
		str = str.Trim();
		
		char c = str.Substring( 0, 1 )[ 0 ];
		float fValue;		
		switch( c )
		{
			case '+':
				if ( float.TryParse( str.Substring( 1 ), out fValue ) )
				{
					val += (int)fValue;
				}
				break;
			case '-':
				if ( float.TryParse( str.Substring( 1 ), out fValue ) )
				{
					val -= (int)fValue;
				}
				break;
			case '*':
				if ( float.TryParse( str.Substring( 1 ), out fValue ) )
				{
					// The product is formed in float before truncating, so fractional factors
					// work: 3 * 1.5 = 4.5 gives 4, and 10 * 0.5 gives 5.
					val = (int)( val * fValue );
				}
				break;
			default:
				if ( float.TryParse( str, out fValue ) )
				{
					val = (int)fValue;
				}				
				break;
		}

	}

	protected void updateBoolValue( string str, ref bool val )
	{
		if ( str == null || str.Trim().Length == 0 )
			return;
		
		str = str.Trim();
		
		// Only the words true and false are accepted, in any letter case. Anything else, such as
		// "1" or "yes", leaves val unchanged.
		if ( str.ToLower().Equals( "true" ) )
		{
			val = true;
		}
		else if ( str.ToLower().Equals( "false" ) )
		{
			val = false;
		}
	}
}
