/*
 * Runs the player's combat state machine. Input methods such as StartShoot, StopShoot,
 * SwitchCover, nextWeapon and DoRun set m_state and start PlayerModelBehaviour animations. Update
 * then polls the model each frame and moves on once an animation such as entering or leaving
 * cover, reloading or a weapon swap reports it has finished. Shooting is coordinated through flags
 * shared by the input methods and DoAction, TryShot and DoShot, and m_isSecondaryShooting picks
 * the primary or the secondary weapon. OnStart must follow Awake: it builds the weapons and armor
 * from the saved backpack, selects weapon 0 and resets health, while onHit drains armor before
 * health.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerBehaviour : MonoBehaviour
{
	
	#region enums
	/// <summary>
	/// IsInCover treats the six cover states as cover, including the entering and exiting
	/// transitions; in each numbered switching pair, the weapon is replaced between part 1 and part
	/// 2 of the swap animation.
	/// </summary>
	private enum State 
	{
		Idle,
		Reloading,
		Shooting,		
		Run,
		IdleCover,
		EnteringCover,
		ExitingCover,
		ReloadingCover,
		SwitchingWeaponCover1,
		SwitchingWeaponCover2,
		SwitchingWeapon1,
		SwitchingWeapon2,
		Win,
		Lose
	}
	#endregion
	
	#region fields
	// state
	private State m_state;
	/// <summary>
	/// Once set by SetHealth, Update, SetHealth, DoCover and DoIdleCoverAfterRun do nothing;
	/// OnStart clears it.
	/// </summary>
	private bool m_dead;
	private float m_currentHealth;
	
	// shooting
	private bool m_fireButtonPressed = false;
	/// <summary>
	/// True while a shot is requested; DoAction does nothing unless it is set.
	/// </summary>
	private bool m_needToShoot = false;	
	/// <summary>
	/// Set by DoShot; for a non-automatic weapon TryShot then ends the shot instead of firing
	/// again, so each press fires once.
	/// </summary>
	private bool m_waitToReleaseFireButton;	
	/// <summary>
	/// When true, DoAction, TryShot, StopShoot and DoShot use the current weapon's secondary
	/// weapon.
	/// </summary>
	private bool m_isSecondaryShooting;
	
	/// <summary>
	/// Set only when DoReload had to leave scope mode, so that the Reloading case in Update turns
	/// the scope back on.
	/// </summary>
	private bool m_switchScopeAfterReload = false;	
	private GameObject[] m_weaponsPrefabs;
	private Transform m_dummyForWeapon;
	private int m_currentWeaponID;
	private WeaponBehaviour m_currentWeapon;
	/// <summary>
	/// One instance per backpack item found in the weapons collection; m_currentWeaponID indexes
	/// this list and weapon swaps cycle through it.
	/// </summary>
	public readonly List<WeaponBehaviour> m_weaponsObjects = new List<WeaponBehaviour>();
	
	// armor
	private OutfitItem m_armorOutfitItem;
	/// <summary>
	/// The first backpack item found in the outfit config; onHit rewrites its Quantity as the
	/// armor's remaining percent.
	/// </summary>
	private InventoryItem m_armorBackpackItem;
	private float m_armorHP;

	// cheats
	private bool m_invulnerable;
	
	// ammo refill
	private float m_refillAmmoProgress;
	/// <summary>
	/// Lets UpdateWeaponRefill catch the frame on which refilling stops.
	/// </summary>
	private bool m_ammoWasRefilledAtPreviousFrame;
	
	// position
	private PlayerModelBehaviour m_playerModel;
	public float m_coverFOVChange = 20.0f;	
	/// <summary>
	/// Multiplier for incoming damage in any cover state; 0.5 halves a hit before it is rounded.
	/// </summary>
	public float m_coverDamageCoeff = 0.5f;
	
	// run
	private float m_runTimeLeft;
	/// <summary>
	/// Recorded by DoRun so that DoIdleCoverAfterRun returns to cover or standing states.
	/// </summary>
	private bool m_wasInCoverBeforeRun;		
	private bool m_isRunningLeft;
	
	// static
	public static PlayerBehaviour m_Instance;
	private PlayerData m_playerData;
	
	#endregion
	
	#region public methods
	public bool Dead
	{
		get { return m_dead; }
	}
	
	public bool InScope
	{
		// Reads the current weapon, so it needs OnStart to have selected one.
		get { return m_currentWeapon.IsScopeMode; }
	}
	
	public bool invulnerable
	{
		get { return m_invulnerable; }
	}
	
	public int currentWeaponID
	{
		get
		{
			return m_currentWeaponID;
		}
	}
	
	public int armorPercent
	{
		get
		{
			// Example: 30 armor HP out of armor_hp 120 gives (int)(100 * 0.25) = 25.
			return (int)(100 * (m_armorHP / m_armorOutfitItem.armor_hp));
		}
	}
	
	public float refillAmmoProgress 
	{
		get
		{
			return m_refillAmmoProgress;
		}
	}
	
	public PlayerModelBehaviour getPlayerModelBehaviour()
	{
		return m_playerModel;
	}
	
	public static PlayerData Data 
	{
		get 
		{ 
			// Goes through the instance set in Awake.
			return PlayerBehaviour.m_Instance.m_playerData; 
		}
	}
	
	public float currentHealth 
	{
		get 
		{
			return m_currentHealth;
		}
		set
		{
			// Routed through SetHealth, so the tutorial floor and death handling apply.
			SetHealth(value);
		}
	}

	/// <summary>
	/// Unlike StartShoot, it neither checks the state nor uncovers nor calls DoAction, so the shot
	/// starts when Update next calls DoAction; without a secondary weapon only the log line runs.
	/// </summary>
	public void StartSecondaryShoot()
	{
		if (m_currentWeapon.hasSecondaryWeapon())
		{
			m_currentWeapon.getSecondaryWeapon().setShootingFlag(true);
			m_isSecondaryShooting = true;
			m_needToShoot = true;
			m_fireButtonPressed = true;
			m_waitToReleaseFireButton = false;
		}
		
		Debug.Log("StartSecondaryShoot()");
	}
	
	public void StopSecondaryShoot()
	{
		StopShoot();
		// Cleared after StopShoot so that StopShoot still reads the secondary weapon for a
		// release-fired shot.
		m_isSecondaryShooting = false;
		Debug.Log("StopSecondaryShoot()");
	}
		
	public void StartShoot()
	{
		// Set even when the press is ignored below, so the ExitingCover and ReloadingCover cases
		// in Update can start shooting once their animation ends.
		m_fireButtonPressed = true;
		
		// ignore for other states
		if ( isWeaponChanging() || m_state == State.ReloadingCover || m_state == State.EnteringCover || m_state == State.ExitingCover )
		{
			return;
		}
		
		GameplayManager.m_Instance.ProcessGameEvent(GameplayManager.GameEvent.StartShoot);

		// uncover before shooting		
		if (m_state == State.IdleCover)
		{
			// In cover the press only starts leaving cover; the shot flags are set by the
			// ExitingCover case in Update.
			DoUncover(true);
		}
		else
		{
			m_currentWeapon.setShootingFlag(true);		
			m_needToShoot = true;
			m_isSecondaryShooting = false;
			m_waitToReleaseFireButton = false;
			DoAction();
		}
	}
	
	public void StopShoot()
	{
		// The EndShoot event is sent before any check, so it is raised even when nothing else
		// happens.
		GameplayManager.m_Instance.ProcessGameEvent(GameplayManager.GameEvent.EndShoot);
		
		if (m_fireButtonPressed == false)
		{
			return;
		}
		
		// ignore for other states
		if (isWeaponChanging() || m_state == State.ReloadingCover || m_state == State.EnteringCover || m_state == State.ExitingCover)
		{
			return;
		}

		m_fireButtonPressed = false;
		
		WeaponBehaviour weapon = m_isSecondaryShooting ? m_currentWeapon.getSecondaryWeapon() : m_currentWeapon;
		WeaponParameters weaponParams = weapon.getCurrentParams();
		
		// set shooting flags to stop all weapons immediately and stop sounds
		m_currentWeapon.setShootingFlag(false);
		if (m_currentWeapon.hasSecondaryWeapon())
		{
			m_currentWeapon.getSecondaryWeapon().setShootingFlag(false);
		}
		
		// Weapons that fire on release shoot here, once, when the button is let go.
		if (weapon.HaveBulletsInClip() && weaponParams.m_shootByReleaseFireButton == true)
		{
			DoShot(weaponParams);
		}

		m_needToShoot = false;
		m_waitToReleaseFireButton = false;
		// With an empty clip the state is left alone, so the Shooting case in Update starts the
		// reload.
		if ( m_currentWeapon.HaveBulletsInClip() && !m_playerModel.IsReloading() )
		{
			if ( IsInCover() )
			{
				DoIdleCover();
			}
			else {
				// The idle animation is replayed only for full-automatic weapons.
				DoIdle(weaponParams.m_isFullAutomatic);
			}
		}
	}
	
	public bool IsShooting()
	{
		return m_needToShoot;
	}
	
	void SetState(State state)
	{
		m_state = state;
	}	
	
	void Awake ()
	{
		m_Instance = this;
		// Loads the PlayerData asset that the static Data property returns.
		m_playerData = (PlayerData)Resources.Load("Player/PlayerData", typeof(PlayerData));
		
		m_playerModel = gameObject.GetComponent<PlayerModelBehaviour>();
	}
	
	public void OnStart()
	{
		int playerWeaponLayerID = LayerMask.NameToLayer("PlayerWeapon");
		
		// Each backpack item is checked both as a weapon and as armor.
		InventoryItem[] weaponItems = SaveManager.backpack.Items.ToArray();

		foreach (InventoryItem weaponItem in weaponItems)
		{
			if (Config.weaponsCollection.GetItemByID(weaponItem.ID) != null)
			{
				GameObject weaponObject = WeaponsHelper.createWeaponInstanceObject(weaponItem.ID);
				if (weaponObject == null)
				{
					continue;
				}

				// pulsar
				if (SimLightsManager.Instance != null)
				{
					SimLighted simLighted = weaponObject.AddComponent<SimLighted>();
					simLighted.Init(weaponObject.transform);
				}

				Transform[] children = weaponObject.GetComponentsInChildren<Transform>();

				// Every transform of the weapon is moved onto the PlayerWeapon layer.
				foreach (Transform child in children)
				{
					child.gameObject.layer = playerWeaponLayerID;
				}

				m_weaponsObjects.Add(weaponObject.GetComponent<WeaponBehaviour>());
			}			
			
			// Only the first outfit item found becomes armor, because m_armorBackpackItem is set
			// after that.
			if (m_armorBackpackItem == null)
			{
				OutfitItem outfitItem = Config.outfit.GetItemByID(weaponItem.ID);
				if (outfitItem != null)
				{
					m_armorOutfitItem = outfitItem;
					m_armorBackpackItem = weaponItem;
					float itemHP = Mathf.Min(100, weaponItem.Quantity);
					
					// Example: Quantity 80 with armor_hp 50 gives 40 HP; Quantity 150 is capped at
					// 100 and gives 50.
					m_armorHP = itemHP * outfitItem.armor_hp / 100.0f; 
				}
			}
		}
		
		m_dummyForWeapon = Utils.FindTransform(gameObject.transform, "dummy_assault_right_hand");	
		
		// Needs at least one weapon instance, because indexing an empty List throws.
		SetWeaponID(0);
		
		// Cleared before SetHealth, since SetHealth ignores calls while dead.
		m_dead = false;

		SetInvulnerable(false);
		SetHealth(Config.commonSettings.PlayerHealth);
		
		DoIdle();
	}
	
	public void SetInvulnerable(bool invulnerable)
	{
		m_invulnerable = invulnerable;
	}
	
	void UpdateWeaponRefill()
	{
		bool ammoWasRefilled = false;
		
		// Refilling runs only while in IdleCover at a position with a dispenser; each weapon gets
		// the shared progress by ref and may update it.
		if (PlayerEngineBehaviour.Instance.CurrentPosition.HasDispencer && IsSittingInCover())
		{		
			foreach (WeaponBehaviour weapon in m_weaponsObjects)
			{
				if (weapon.RefillAmmoFromPlayerPosition(ref m_refillAmmoProgress))
				{
					ammoWasRefilled = true;
				}
				
			}
		}
		else
		{
			foreach (WeaponBehaviour weapon in m_weaponsObjects)
			{
				// Away from a dispenser or out of IdleCover, every weapon's refill timer restarts.
				weapon.resetTimeToRefillAmmo();
			}	
			ammoWasRefilled = false;
		}		
		
		if (!ammoWasRefilled)
		{
			// The progress drops to zero on any frame on which no weapon refilled.
			m_refillAmmoProgress = 0.0f;
		}
		
		// When refilling stops while still in IdleCover, the refill animation that DoIdleCover
		// started is replaced with plain idle cover.
		if (m_state == State.IdleCover && m_ammoWasRefilledAtPreviousFrame && !ammoWasRefilled)
		{
			m_playerModel.DoIdleCover();
		}
		
		m_ammoWasRefilledAtPreviousFrame = ammoWasRefilled;		
	}

	void Update ()
	{
		if (m_dead)
		{
			return;
		}
		
		UpdateWeaponRefill();

		switch (m_state)
		{
			case State.Idle:
			{
				DoAction();
				
				break;
			}
			case State.IdleCover:
			{
				DoAction();
				break;
			}
			case State.Shooting:
			{
				// Waits until the weapon reports it is not shooting; then an empty clip reloads,
				// otherwise DoAction fires again or ends the shot.
				if (m_currentWeapon.NotShooting())
				{
					if (!m_currentWeapon.HaveBulletsInClip())
					{
						// start reload
						DoReload();
					}
					else
					{
						DoAction();
					}
				}
				break;
			}
			case State.Run:
			{
				UpdateRun();
				break;
			}
			case State.EnteringCover:
			{			
				if (m_playerModel.IsEnteredCover())
				{
					float bulletsPercentage = m_currentWeapon.GetBulletsInClipPercentage();
					// Entering cover reloads right away when the clip percentage is below 30 and a
					// spare clip remains.
					if (bulletsPercentage < 30.0f && m_currentWeapon.clipCount > 0)
					{
						// reload
						DoReloadCover();
					}					
					else
					{
						DoIdleCover();
					}
				}
				break;
			}
			case State.ExitingCover:
			{
				if (m_playerModel.IsExitedCover())
				{
					// A button held since StartShoot, which uncovered instead of firing, fires
					// once the exit animation ends.
					if (m_fireButtonPressed)
					{						
						m_currentWeapon.setShootingFlag(true);	
						m_needToShoot = true;
						m_isSecondaryShooting = false;
						m_waitToReleaseFireButton = false;
						DoAction();
					}
					else 
					{
						DoIdle();
					}
				}
				break;
			}
			case State.Reloading:
			{
				if (!m_playerModel.IsReloading())
				{
					m_currentWeapon.ReloadFinish();
					// Scope mode comes back only if DoReload turned it off.
					if (m_switchScopeAfterReload)
					{
						switchScope();
					}

					if (m_fireButtonPressed)
					{
						TryShot();
					}
					// TryShot leaves the state alone when it does not fire (a weapon that fires on
					// release), so the reload ends in idle.
					if (m_state == State.Reloading)
					{
						DoIdle();
					}					
				}
				break;
			}			
			case State.ReloadingCover:
			{
				if (!m_playerModel.IsReloading())
				{
					m_currentWeapon.ReloadFinish();

					if (m_fireButtonPressed)
					{
						// do uncover before shooting
						DoUncover(true);
					}
					else 
					{
						// back to idle cover
						DoIdleCover();						
					}
				}
				break;
			}	
			case State.SwitchingWeapon1:
			{
				if (m_playerModel.AnimationComplete)
				{
					// Cycles through the list: with 3 weapons, ID 2 becomes (2 + 1) % 3 = 0.
					SetWeaponID((m_currentWeaponID + 1) % m_weaponsObjects.Count);
					
					SetState(State.SwitchingWeapon2);
					m_playerModel.DoWeaponSwapPart02();
				}
				break;
			}	
			case State.SwitchingWeapon2:
			{
				if (m_playerModel.AnimationComplete)
				{
					WeaponBehaviour weapon = m_isSecondaryShooting ? m_currentWeapon.getSecondaryWeapon() : m_currentWeapon;
					WeaponParameters weaponParams = weapon.getCurrentParams();
					
					// An empty clip on the new weapon reloads at once while m_bulletsCount is
					// above zero.
					if (!weapon.HaveBulletsInClip() && weaponParams.m_bulletsCount > 0)
					{
						// reload
						DoReload();
					}
					else
					{
						DoIdle();
					}
				}
				break;
			}	
			// Same two-part swap as the standing case, with cover animations and cover idle or
			// reload at the end.
			case State.SwitchingWeaponCover1:
			{
				if (m_playerModel.AnimationComplete)
				{
					SetWeaponID((m_currentWeaponID + 1) % m_weaponsObjects.Count);
					
					SetState(State.SwitchingWeaponCover2);
					m_playerModel.DoWeaponSwapCoverPart02();
				}
				break;
			}	
			case State.SwitchingWeaponCover2:
			{
				if (m_playerModel.AnimationComplete)
				{
					WeaponBehaviour weapon = m_isSecondaryShooting ? m_currentWeapon.getSecondaryWeapon() : m_currentWeapon;
					WeaponParameters weaponParams = weapon.getCurrentParams();
					
					if (!weapon.HaveBulletsInClip() && weaponParams.m_bulletsCount > 0)
					{
						// reload
						DoReloadCover();
					}
					else
					{
						DoIdleCover();
					}
				}
				break;
			}				
		}		
	}
	
	void UpdateRun()
	{
		// Only counts down the run time; this case never changes the state.
		m_runTimeLeft = m_runTimeLeft - Time.deltaTime;
	}
	
	public void DoAction()
	{
		if (m_needToShoot)
		{
			WeaponBehaviour weapon = m_isSecondaryShooting ? m_currentWeapon.getSecondaryWeapon() : m_currentWeapon;
			WeaponParameters weaponParams = weapon.getCurrentParams();
			
			// Only Idle reloads here; in other states an empty clip falls through to TryShot,
			// which then fires nothing.
			if (m_state == State.Idle && (!weapon.HaveBulletsInClip() && weaponParams.m_bulletsCount > 0 ) )
			{	
				DoReload();
			}
			else
			{
				TryShot();
			}
		}
	}
	
	public void DoIdle()
	{
		DoIdle (true);
	}
		
	public void DoIdle(bool playIdleAnimation)
	{
		SetState(State.Idle);
		if (playIdleAnimation)
		{
			// The pose follows scope mode.
			m_playerModel.DoIdle(InScope);
		}
	}
	
	public void DoIdleCover()
	{		
		SetState(State.IdleCover);
		
		bool needToRefill = false;
		// At a dispenser position, if any weapon needs refilling, the refill animation and sound
		// play instead of idle cover; UpdateWeaponRefill switches back when refilling stops.
		if (PlayerEngineBehaviour.Instance.CurrentPosition.HasDispencer)
		{
			foreach (WeaponBehaviour weapon in m_weaponsObjects)
			{
				if (weapon.NeedToRefill())
				{
					needToRefill = true;
					break;
				}
			}			
		}
		
		if (needToRefill)
		{
			m_playerModel.DoRefillCover();
			AudioManager.Play(Data.AmmoRefillSound);
		}
		else
		{
			m_playerModel.DoIdleCover();
		}
	}
	
	public void DoReload()
	{		
		m_switchScopeAfterReload = false;
		// Scope is turned off before the reload animation starts.
		if (InScope)
		{
			switchScope();
			m_switchScopeAfterReload = true;
		}
		
		SetState(State.Reloading);
		m_playerModel.DoReload(m_currentWeapon.getCurrentParams().m_reloadTime);
		m_currentWeapon.ReloadStart();
	}
	
	public void DoReloadCover()
	{
		SetState(State.ReloadingCover);
		m_playerModel.DoReloadCover();
		m_currentWeapon.ReloadStart();
	}
	
	public void DoRun(Quaternion rotationAfterRunStart, float totalRunTime, string animationName, bool runningLeft)
	{
		// The camera shift moves toward the target position over the run only when the run starts
		// from cover.
		m_wasInCoverBeforeRun = IsInCover();
		if (m_wasInCoverBeforeRun)
		{
			ChangeCameraShiftToTargetPoint(totalRunTime);	
		}
		// Runs before the state becomes Run, so StopShoot's checks see the previous state.
		StopShoot();
		
		m_runTimeLeft = totalRunTime;
		SetState(State.Run);
		AudioManager.Play(Data.ChangePositionSound);
		m_isRunningLeft = runningLeft;
		m_playerModel.DoRun(animationName, totalRunTime, m_wasInCoverBeforeRun);
	}	
	
	public void DoShot(WeaponParameters weaponParams)
	{
		// Set before firing so that TryShot stops a non-automatic weapon from firing again.
		m_waitToReleaseFireButton = true;
		
		SetState(State.Shooting);
		
		bool shotSucceeded = false;
		if (m_isSecondaryShooting)
		{
			shotSucceeded = m_currentWeapon.DoSecondaryShot();
		}
		else 
		{
			shotSucceeded = m_currentWeapon.DoShot();
		}
		
		if (shotSucceeded)
		{	
			m_playerModel.DoShoot(weaponParams, InScope);		
		}
		else
		{
			// no bullets
			StopShoot();
		}		
		
		GameplayManager.m_Instance.onWarTimer();
	}
				
	public void DoHit()
	{
		m_currentWeapon.incWanderCoef(0.0f);
	}	
	
	public void TryShot()
	{
		WeaponBehaviour weapon = m_isSecondaryShooting ? m_currentWeapon.getSecondaryWeapon() : m_currentWeapon;
		WeaponParameters weaponParams = weapon.getCurrentParams();
		
		// The order matters: a non-automatic weapon that has already fired ends the shot, a
		// release-fired weapon is left to StopShoot, and any other weapon fires only with bullets
		// in the clip.
		if (!weaponParams.m_isFullAutomatic && m_waitToReleaseFireButton)
		{
			StopShoot();
			return;
		}
		
		if (weaponParams.m_shootByReleaseFireButton)
		{
			return;
		}
		
		if (weapon.HaveBulletsInClip()) 
		{
			DoShot(weaponParams);
		}
	}
	
	public void onHit(HitParametersObject hitParams) 
	{
		if (m_invulnerable)
		{
			return;
		}
		
		// Launcher hits are ignored while running.
		if (IsRunning() && hitParams.m_weaponType == WeaponParameters.WeaponType.Launcher)
		{
			return;
		}
		
		AudioManager.Play(Data.HitSound);
		
		// Example: a 40 hit in cover with coefficient 0.5 becomes 20; with 12 armor HP left, 12 is
		// recorded, armor drops to -8, health loses 8, armor resets to 0 and Quantity to 0.
		float hitDamage = hitParams.m_damage;
		if (IsInCover())
		{
			hitDamage *= m_coverDamageCoeff;
		}
		
		hitDamage = Mathf.RoundToInt(hitDamage);
		
		if (m_armorHP > 0)
		{
			// Only damage the armor actually absorbs is recorded: the smaller of the remaining
			// armor and the hit.
			GameStatistics.addValue("armor_damage", Mathf.RoundToInt(Mathf.Min(m_armorHP, hitDamage)));
		}
			
		if (m_armorHP > 0)
		{
			m_armorHP -= hitDamage;
			if (m_armorHP < 0)
			{
				// Subtracts the part of the hit that went past the armor.
				SetHealth(m_currentHealth - -m_armorHP);
				m_armorHP = 0;
			}
			int newPercent = Mathf.RoundToInt(100 * (m_armorHP / m_armorOutfitItem.armor_hp));
			// Writes the remaining armor percent back into the item's Quantity.
			m_armorBackpackItem.Quantity = newPercent;
		}
		else 
		{
			SetHealth(m_currentHealth - hitDamage);
		}
		
		DoHit();
		
		// camera shake
		PlayerHitsReactionData playerHitsReactionData = Config.playerHitsReactionData;
		float camera_delta = 0.0f;
		
		// Uses the raw damage from before the cover reduction; hits below the minimum level get a
		// delta of 0, which means no shake.
		if (hitParams.m_damage >= playerHitsReactionData.m_max_hit_damage_level)
		{
			camera_delta = playerHitsReactionData.m_max_hit_damage_camera_delta;
		}
		else 
		if (hitParams.m_damage >= playerHitsReactionData.m_min_hit_damage_level)
		{
			camera_delta = playerHitsReactionData.m_min_hit_damage_camera_delta;
		}
		
		PlayerEngineBehaviour.Instance.rotateCamera(new Vector3(Random.Range(-camera_delta, camera_delta), Random.Range(0.0f, camera_delta), 0.0f));
	}
	
	void SetHealth(float value)
	{
		if (m_dead)
		{
			return;
		}
		
		m_currentHealth = value;
		
		// In the tutorial, health is floored at 5% of the maximum (a maximum of 200 never drops
		// below 10), so with a positive maximum death cannot trigger.
		if (TutorialManager.enabled)
		{
			float maxHealth = Config.commonSettings.PlayerHealth;
			if (m_currentHealth < maxHealth * 0.05f)
			{
				m_currentHealth = maxHealth * 0.05f;
			}
		}
		
		// m_dead is set here, and every later SetHealth call returns early.
		if (m_currentHealth <= 0)
		{
			m_playerModel.DoDeath(IsInCover());
			m_dead = true;
			
			HUD_ControlsEventsHandling.Instance.StopLowHealthBeep();
			GameplayManager.m_Instance.ProcessGameEvent(GameplayManager.GameEvent.PlayerOutOfHealth);
		}		
	}
	
	public void nextWeapon()
	{
		// Refused only during a run or a cover transition; Update finishes the swap once part 1
		// has finished.
		switch (m_state) 
		{
			case State.Run:
			case State.EnteringCover:
			case State.ExitingCover:
			{
				return;	
			}
		}
		
		if (IsInCover())
		{
			SetState(State.SwitchingWeaponCover1);
			m_playerModel.DoWeaponSwapCoverPart01();
		}
		else 
		{
			SetState(State.SwitchingWeapon1);
			m_playerModel.DoWeaponSwapPart01();
		}
		AudioManager.Play(Data.ChangeWeaponSound);
	}
	
	public void switchScope()
	{
		if (IsRunning())
		{
			return;
		}
		
		// The weapon's scope is not toggled in cover or during a swap; with HidePlayerInScope, the
		// model and the weapon are hidden while scoped.
		if (!IsInCover() && !isWeaponChanging())
		{
			m_currentWeapon.switchScope();
			if (m_currentWeapon.getCurrentParams().HidePlayerInScope)
			{
				bool visible = !InScope;
				m_playerModel.SetVisible(visible);
				m_currentWeapon.SetVisible(visible);
			}
		}
		
		// The idle pose is refreshed whenever no swap is running, even when the scope did not
		// change.
		if (!isWeaponChanging())
		{
			m_playerModel.DoIdle(InScope);
		}
	}
		
	public void SetWeaponID(int weaponID)
	{
		// Deactivates every weapon, detaches the old one from the hand, then attaches the new one
		// at the hand's origin.
		foreach (WeaponBehaviour weapon in m_weaponsObjects)
		{
			weapon.gameObject.SetActiveRecursively(false);
		}
		
		// Unity's object bool conversion is false before any weapon has been set.
		if (m_currentWeapon && m_currentWeapon.gameObject.transform.parent == m_dummyForWeapon)
		{
			m_currentWeapon.gameObject.transform.parent = null;   
		}
		
		WeaponBehaviour lastWeapon = m_currentWeapon;
		m_currentWeaponID = weaponID;
		m_currentWeapon = m_weaponsObjects[m_currentWeaponID];
		
		float fovDelta = 0.0f;
		if (lastWeapon)
		{
			// Example: an old FOV of 60 and a new FOV of 40 give -20; the first call passes 0.
			fovDelta = m_currentWeapon.GetFOV() - lastWeapon.GetFOV();
		}
		
		m_currentWeapon.gameObject.transform.parent = m_dummyForWeapon;
		m_currentWeapon.gameObject.transform.localPosition = Vector3.zero;
		m_currentWeapon.gameObject.transform.localRotation = Quaternion.identity;

		m_currentWeapon.gameObject.SetActiveRecursively(true);
		m_currentWeapon.applyState(fovDelta);		
	}
	public WeaponBehaviour getCurrentWeapon()
	{
		return m_currentWeapon;
	}

	
	public bool IsInCover()
	{
		bool inCover = false;
				   		
	    switch (m_state)
	    {		
	       	case State.IdleCover:
			case State.EnteringCover:
			case State.ExitingCover:
			case State.ReloadingCover:
			case State.SwitchingWeaponCover1:
			case State.SwitchingWeaponCover2:
			{
				inCover = true;
				break;
			}
	    }
				
		return inCover;
	}
	
	public bool IsSittingInCover()
	{
		// Only IdleCover counts, so refilling never happens during cover transitions or reloads.
		bool inSittingCover = false;
				   		
	    switch (m_state)
	    {		
	       	case State.IdleCover:
			{
				inSittingCover = true;
				break;
			}
	    }
				
		return inSittingCover;
	}
	
	public bool isWeaponChanging()
	{
		return m_state == State.SwitchingWeapon1 || m_state == State.SwitchingWeapon2 || m_state == State.SwitchingWeaponCover1 || m_state == State.SwitchingWeaponCover2;
	}
	
	public bool IsRunning()
	{
		return m_state == State.Run;
	}
	
	public bool IsReloading()
	{
		return m_state == State.Reloading || m_state == State.ReloadingCover;
	}

	public bool IsStanding()
	{
		return !(IsInCover() || m_state == State.EnteringCover || m_state == State.ExitingCover);
	}

	public bool CanChangePosition
	{
		get
		{
			// Only Idle, Reloading, Shooting, IdleCover and ReloadingCover allow a move.
			switch (m_state)
	    	{		
	        	case State.Idle:
				case State.Reloading:
				case State.Shooting:
				case State.IdleCover:
				case State.ReloadingCover:
				return true;
				default:
				return false;
	    	}
		}
	}
	
	Vector3 GetCameraShiftInCover(PlayerPosition playerPosition, bool goingToCover)
	{
		return goingToCover ? playerPosition.CameraShift : Vector3.zero;
	}
	
	void DoCover(bool changeFOV)
	{
		if (m_dead)
		{
			return;
		}
		
		// The scope is turned off while still standing, before the enter-cover animation starts.
		if (InScope)
		{
			switchScope();
		}
		
		m_playerModel.DoEnterCover();
		SetState(State.EnteringCover);
		AudioManager.Play(Data.CoverEnterSound);
		
		// The FOV added here over the enter-cover duration is taken back by DoUncover with the
		// same m_coverFOVChange.
		if (changeFOV)
		{	
			CameraController.Instance.AddFOV(m_coverFOVChange, m_playerModel.EnterCoverDuration());
			CameraController.Instance.SetShift(GetCameraShiftInCover(PlayerEngineBehaviour.Instance.CurrentPosition, true));
		}
		
		PlayerEngineBehaviour.Instance.EnterCover(m_playerModel.EnterCoverDuration());
	}
	
	void ChangeCameraShiftToTargetPoint(float changeTime)
	{
		Vector3 targetShift = GetCameraShiftInCover(PlayerEngineBehaviour.Instance.TargetPosition, true);
		CameraController.Instance.SetShift(targetShift);
		CameraController.Instance.StarCameraFOVShiftChange(changeTime);
	}
	
	void DoUncover(bool changeFOV)
	{
		m_playerModel.DoExitCover();
		SetState(State.ExitingCover);
		AudioManager.Play(Data.CoverExitSound);
		
		if (changeFOV)
		{			
			CameraController.Instance.AddFOV(-m_coverFOVChange, m_playerModel.ExitCoverDuration());
			CameraController.Instance.SetShift(GetCameraShiftInCover(PlayerEngineBehaviour.Instance.CurrentPosition, false));
		}
		
		PlayerEngineBehaviour.Instance.ExitCover(m_playerModel.ExitCoverDuration());
	}
	
	public void SwitchCover()
	{
		// Acts only from Idle, Reloading, IdleCover, Win or Lose, and IsInCover decides the
		// direction of the toggle.
		switch (m_state) 
		{
			case State.Shooting:
			case State.Run:
			case State.EnteringCover:
			case State.ExitingCover:
			case State.ReloadingCover:			
			case State.SwitchingWeapon1:
			case State.SwitchingWeapon2:
			case State.SwitchingWeaponCover1:
			case State.SwitchingWeaponCover2:
			{
				return;	
			}
		}
		
		if (!IsInCover())
		{
			DoCover(true);
			GameStatistics.addValue("taken_cover");
		}
		else 
		{
			DoUncover(true);
		}
	}
	
	public void DoIdleCoverAfterRun()
	{
		if (m_dead)
		{
			return;
		}
		
		// After a run the player returns to cover or to standing, as they were before the run,
		// reloading first when the clip is empty.
		if (m_wasInCoverBeforeRun)
		{
			if (!m_currentWeapon.HaveBulletsInClip())
			{
				DoReloadCover();
			}
			else {
				DoIdleCover();
			}							
		}
		else
		{
			if (!m_currentWeapon.HaveBulletsInClip())
			{
				DoReload();
			}
			else
			{
				DoIdle();
			}
		}
	}
	#endregion
	
	public void DoWin(float celebrationTime)
	{
		if (InScope)
		{
			switchScope();
		}
		
		// The win animation is skipped while running, but the state still becomes Win; Update's
		// switch has no case for Win.
		if (m_state != State.Run)
		{
			m_playerModel.DoWin(celebrationTime);
		}
		SetState(State.Win);
		
		AnimateCameraAtGameEnd(celebrationTime);
	}	
	
	public void DoLose(float celebrationTime)
	{
		if (InScope)
		{
			switchScope();
		}
		
		// The lose animation is skipped after death, when the death animation has already played,
		// and while running.
		if (!m_dead && m_state != State.Run)
		{
			m_playerModel.DoLose(0.0f);
		}
		SetState(State.Lose);	
		
		AnimateCameraAtGameEnd(celebrationTime);	
	}
	
	private void AnimateCameraAtGameEnd(float celebrationTime)
	{
		// The camera moves over the first quarter of the celebration time: 4 seconds gives 1
		// second.
		CameraController.Instance.StarCameraFOVShiftChange(0.25f * celebrationTime);
		CameraController.Instance.SetShift(new Vector3(0.0f, 0.0f, -1.5f));
		
		PlayerEngineBehaviour.Instance.ResetPlayerRotationAtEnd(0.25f * celebrationTime);
		CameraController.Instance.LookAt(PlayerModelBehaviour.Instance.bodyCollider.transform.TransformPoint(Vector3.zero));
	}
	
	public bool IsWin()
	{
		return m_state == State.Win;
	}
	
	public bool IsLose()
	{
		return m_state == State.Lose;
	}
	
}
