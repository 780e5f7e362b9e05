/*
 * Drives the in-game HUD: it finds its child controls, caches one hidden crosshair instance per
 * crosshair prefab, and turns touch, gesture and back-key input into player commands such as
 * shooting, scoping, taking cover, moving between positions, reloading and switching weapons. Each
 * Update reads the player, player-engine, gameplay and session singletons, works out which
 * controls may be used this frame, and refreshes ammo counters, health and armor bars, blood
 * effects, pain indicators, crosshair sway, the mission timer and the reload animation. The
 * instance registers itself in the static Instance only at the end of Awake, so other code sees
 * null until then. SetEnabled sets one flag that both the per-frame visibility and the input
 * handlers read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HUD_ControlsEventsHandling : MonoBehaviour {
	/// <summary>
	/// Compared with WeaponBehaviour.GetBulletsInClipPercentage in Update; at or below this value
	/// the ammo indicator animation plays.
	/// </summary>
	private const int LOW_AMMO_WARNING_PERCENTAGE = 20;

	/// <summary>
	/// Seconds left below which the timer text turns red and its animation plays.
	/// </summary>
	private const int WARN_TIME = 10;

	/// <summary>
	/// Blood spot position ranges in HUD units; Random.Range with ints excludes the max, so X falls
	/// in 210..389 and Y in 140..259 before a coin flip gives each axis its sign.
	/// </summary>
	private const int BLOOD_SPOT_POS_X_MAX = 390;

	private const int BLOOD_SPOT_POS_X_MIN = 210;

	private const int BLOOD_SPOT_POS_Y_MAX = 260;

	private const int BLOOD_SPOT_POS_Y_MIN = 140;

	/// <summary>
	/// Thresholds on the health fraction lost in one HP change (0..1 scale), used by ShowBloodSpots
	/// to choose how many and which spots to show.
	/// </summary>
	private const float BLOOD_SPOT_LEVEL_1 = 0.01f;

	private const float BLOOD_SPOT_LEVEL_2 = 0.03f;

	private const float BLOOD_SPOT_LEVEL_3 = 0.05f;

	/// <summary>
	/// Crosshair tint while the target is in range; HideEnemyHealthBar also restores it.
	/// </summary>
	private readonly Color COLOR_CROSSHAIR_NORMAL = Color.white;

	private readonly Color COLOR_CROSSHAIR_OUT_OF_RANGE = Color.red;

	private readonly Color COLOR_TIMER_NORMAL = Color.white;

	private readonly Color COLOR_TIMER_WARNING = Color.red;

	/// <summary>
	/// Local position given to every cached crosshair instance, 200 units in front along z.
	/// </summary>
	private readonly Vector3 CROSSHAIR_POSITION = new Vector3(0f, 0f, 200f);

	/// <summary>
	/// Clamp limits for m_collimatorOffset, applied in UpdateCrosshairImages before the offset
	/// decays.
	/// </summary>
	private const float MAX_COLLIMATOR_OFFSET_X = 50f;

	private const float MAX_COLLIMATOR_OFFSET_Y = 40f;

	/// <summary>
	/// Multipliers for the signed square root of the touch delta, so the sight lags more sideways
	/// than vertically.
	/// </summary>
	private const float COLLIMATOR_FLEXIBILITY_X = 2f;

	private const float COLLIMATOR_FLEXIBILITY_Y = 1f;

	/// <summary>
	/// Fraction of the offset removed per second; the step is Time.deltaTime times this, capped at
	/// 1.
	/// </summary>
	private const float COLLIMATOR_SHIFT_SPEED = 12f;

	/// <summary>
	/// Tolerance for IsFloatEquals, so the HP and armor bars are only rewritten when the value has
	/// really changed.
	/// </summary>
	private const float EQUALS_TRESHOLD = 1E-06f;

	/// <summary>
	/// Every ControlGroup made by AddControlGroup; UpdateControlGroups updates each of them once
	/// per frame.
	/// </summary>
	private List<ControlGroup> m_controls = new List<ControlGroup>();

	private UIButton m_ctrlFireButton;

	private UIStateToggleBtn m_ctrlScopeButton;

	private UIButton m_ctrlMoveLeftButton;

	private UIButton m_ctrlMoveRightButton;

	private GameObject m_grenadeMarker;

	private UIButton m_leftAmmoIcon;

	private UIButton m_rightAmmoIcon;

	private UIButton m_ctrlPauseButton;

	private UIStateToggleBtn m_ctrlCoverButton;

	private PackedSprite m_barsBack;

	private UIProgressBar m_ctrlHPBar;

	private UIProgressBar m_ctrlArmorBar;

	private UIProgressBar m_enemyHealthBar;

	private GameObject m_enemyHealthBackBar;

	private SpriteText m_enemyDistanceText;

	private GameObject m_weaponIcon;

	private UIButton m_ctrlWeaponSwitchButton;

	private UIButton m_ctrlReloadButton;

	private ControlGroup m_cgMedkit;

	private ControlGroup m_cgAirstrike2;

	private ControlGroup m_cgReload;

	private ControlGroup m_cgMoveLeft;

	private ControlGroup m_cgMoveRight;

	private ControlGroup m_cgCover;

	private ControlGroup m_cgScope;

	private ControlGroup m_cgFire;

	private ControlGroup m_cgSwitchWeapon;

	private ControlGroup m_cgPause;

	private SpriteText m_HPText;

	private SpriteText m_ArmorText;

	private SpriteText m_TimerText;

	private Renderer m_TimerTextRenderer;

	/// <summary>
	/// Four blood spot objects in index order 0..3; ShowBloodSpot walks down this list looking for
	/// a hidden one.
	/// </summary>
	private List<GameObject> m_BloodSpotImages = null;

	/// <summary>
	/// Animations under the blood_flash child; their renderers show only while health is at or
	/// below the first blood level.
	/// </summary>
	private Animation[] m_BloodFlashImages;

	private UIProgressBar m_ctrlRefillAmmo;

	private PackedSprite m_ammoIndicator;

	/// <summary>
	/// Three pain indicator slots: slot 0 is the scene object itself and the others are clones made
	/// in Awake.
	/// </summary>
	private GameObject[] m_painIndicators = new GameObject[3];

	private GameObject m_shootingMarkerSample;

	private Vector3 m_screenCenter;

	private PackedSprite m_reloadSprite;

	private UVAnimation m_reloadAnim;

	private SpriteText m_ctrlAmmoCounter;

	private SpriteText m_ctrlClipCounter;

	private SpriteText m_ctrlSeparator;

	/// <summary>
	/// Values shown last time by the ammo counters, so the text is only rebuilt when bullets, clip
	/// size or total count change.
	/// </summary>
	private int prev_bulletCount;

	private int prev_clipSize;

	private int prev_totalSize;

	/// <summary>
	/// Last whole second written to the timer text.
	/// </summary>
	private int prev_time_secs;

	/// <summary>
	/// One hidden instance per distinct crosshair prefab (normal or scope), so weapons that share a
	/// prefab also share the instance.
	/// </summary>
	private Dictionary<HUD_Crosshair, GameObject> m_cachedCrosshairs;

	public GameObject m_pauseMenu;

	public GameObject m_popupBuyItem;

	public GameObject m_popupBuyIAP;

	private static HUD_ControlsEventsHandling m_Instance;

	/// <summary>
	/// True while the fire button is held; Update calls StopShoot when the player shoots without
	/// it.
	/// </summary>
	private bool m_FireButtonPressed;

	private bool m_canCover;

	private bool m_canMove;

	private bool m_canSwitchWeapon;

	private bool m_canScope;

	private bool m_canFire;

	/// <summary>
	/// Set when a scope request has to leave cover first; Update calls SwitchScope again once the
	/// player is out of cover.
	/// </summary>
	private bool m_switchScopeAfterSwitchCover;

	/// <summary>
	/// Health fractions (config percent divided by 100) below which the low-health blood flash
	/// starts and then speeds up.
	/// </summary>
	private float m_HealthFirstBlood;

	private float m_HealthSecondBlood;

	private bool m_hudBloodEnabled;

	private LowHealthBeep m_lowHealthBeep;

	/// <summary>
	/// Position of the moving crosshair part; only x and y are changed, so z keeps the -1 from
	/// Vector3.back.
	/// </summary>
	private Vector3 m_collimatorOffset = Vector3.back;

	/// <summary>
	/// Whether the low-health state held at the last HP change, so the beep starts and stops only
	/// on transitions.
	/// </summary>
	private bool m_flashBloodWasVisibleOnPreviousFrame = false;

	/// <summary>
	/// Master switch for HUD input and control visibility; SetEnabled writes it.
	/// </summary>
	private bool m_enabled;

	/// <summary>
	/// Loaded from the saved settings in Awake.
	/// </summary>
	public static bool m_gesturesEnabled;

	/// <summary>
	/// Reused for both the enemy health bar and distance text positions; x stays 0 and z stays 200.
	/// </summary>
	private Vector3 m_enemyInfoPosition;

	private Vector3 m_scopeScale;

	/// <summary>
	/// Extra scale added to the moving crosshair part; set to 0.1 by SetCrosshairShootQuake and
	/// decayed back toward 0.
	/// </summary>
	private float m_crosshairScale;

	private Transform m_collimatorPart;

	private Transform m_scopePart;

	private Dictionary<string, Texture2D> m_weaponImages;

	private HUD_Crosshair m_currentCrosshairPrefab;

	private GameObject m_currentCrosshair;

	private PackedSprite[] m_currentCrosshairSprites;

	private Animation m_tintAnimation;

	private Camera m_HudCamera;

	private float m_cachedBasePlayerHealth;

	/// <summary>
	/// Weapon ID whose HUD image is shown, so the texture is only swapped when the weapon changes.
	/// </summary>
	private string m_currentWeaponID;

	private enum CBState
	{
		COVER,
		UNCOVER
	}

	public void StopLowHealthBeep()
	{
		this.m_lowHealthBeep.StopBeep();
	}

	public Animation tintAnimation
	{
		get
		{
			return this.m_tintAnimation;
		}
	}

	/// <summary>
	/// True when the values differ by at most 1E-06.
	/// </summary>
	private bool IsFloatEquals(float a, float b)
	{
		return Mathf.Abs(a - b) <= EQUALS_TRESHOLD;
	}

	/// <summary>
	/// Camera on the same object as the registered instance, so it is only valid after Awake has
	/// run.
	/// </summary>
	public static Camera HudCamera
	{
		get
		{
			return HUD_ControlsEventsHandling.Instance.GetComponent<Camera>();
		}
	}

	/// <summary>
	/// Set at the end of Awake; null before that.
	/// </summary>
	public static HUD_ControlsEventsHandling Instance
	{
		get
		{
			return HUD_ControlsEventsHandling.m_Instance;
		}
	}

	private void Awake()
	{
		// Each lookup expects the named child to exist; a missing child fails here in Awake. The
		// debug handler is installed first and replaced below when a player exists.
		Transform fireButtonTransform = base.transform.FindChild("fireButton");
		this.m_ctrlFireButton = fireButtonTransform.GetComponent<UIButton>();
		this.m_ctrlFireButton.SetInputDelegate(new EZInputDelegate(this.Debug_InputDelegate));
		Transform scopeButtonTransform = base.transform.FindChild("scopeButton");
		this.m_ctrlScopeButton = scopeButtonTransform.GetComponent<UIStateToggleBtn>();
		this.m_ctrlScopeButton.SetInputDelegate(new EZInputDelegate(this.Debug_InputDelegate));
		Transform moveLeftButtonTransform = base.transform.FindChild("moveLeftButton");
		this.m_ctrlMoveLeftButton = moveLeftButtonTransform.GetComponent<UIButton>();
		this.m_ctrlMoveLeftButton.SetInputDelegate(new EZInputDelegate(this.Debug_InputDelegate));
		Transform leftAmmoIconTransform = base.transform.FindChild("moveLeftButton/leftAmmoIcon");
		this.m_leftAmmoIcon = leftAmmoIconTransform.GetComponent<UIButton>();
		Transform moveRightButtonTransform = base.transform.FindChild("moveRightButton");
		this.m_ctrlMoveRightButton = moveRightButtonTransform.GetComponent<UIButton>();
		this.m_ctrlMoveRightButton.SetInputDelegate(new EZInputDelegate(this.Debug_InputDelegate));
		Transform rightAmmoIconTransform = base.transform.FindChild("moveRightButton/rightAmmoIcon");
		this.m_rightAmmoIcon = rightAmmoIconTransform.GetComponent<UIButton>();
		Transform grenadeMarkerTransform = base.transform.FindChild("grenadeMarker");
		this.m_grenadeMarker = grenadeMarkerTransform.gameObject;
		this.m_grenadeMarker.renderer.enabled = false;
		Transform healthTransform = base.transform.FindChild("health");
		this.m_barsBack = healthTransform.GetComponent<PackedSprite>();
		Transform hpBarTransform = base.transform.FindChild("health/hpBar");
		this.m_ctrlHPBar = hpBarTransform.GetComponent<UIProgressBar>();
		Transform armorBarTransform = base.transform.FindChild("health/armorBar");
		this.m_ctrlArmorBar = armorBarTransform.GetComponent<UIProgressBar>();
		Transform hpTextTransform = base.transform.FindChild("health/hpBar/hp_text");
		this.m_HPText = hpTextTransform.GetComponent<SpriteText>();
		Transform armorTextTransform = base.transform.FindChild("health/armorBar/armor_text");
		this.m_ArmorText = armorTextTransform.GetComponent<SpriteText>();
		Transform refillAmmoBarTransform = base.transform.FindChild("reloadButton/refillAmmoBar");
		this.m_ctrlRefillAmmo = refillAmmoBarTransform.GetComponent<UIProgressBar>();
		Transform reloadButtonTransform = base.transform.FindChild("reloadButton");
		this.m_ctrlReloadButton = reloadButtonTransform.GetComponent<UIButton>();
		this.m_ctrlReloadButton.SetInputDelegate(new EZInputDelegate(this.AmmoReload_InputDelegate));
		Transform ammoIndicatorTransform = base.transform.FindChild("reloadButton/ammoIndicator");
		this.m_ammoIndicator = ammoIndicatorTransform.GetComponent<PackedSprite>();
		Transform timerTransform = base.transform.FindChild("timer");
		this.m_TimerText = timerTransform.GetComponent<SpriteText>();
		this.m_TimerTextRenderer = this.m_TimerText.renderer;
		Transform ammoCounterTransform = base.transform.FindChild("reloadButton/ammoCounter");
		this.m_ctrlAmmoCounter = ammoCounterTransform.GetComponent<SpriteText>();
		Transform clipCounterTransform = base.transform.FindChild("reloadButton/clipCounter");
		this.m_ctrlClipCounter = clipCounterTransform.GetComponent<SpriteText>();
		Transform separatorTransform = base.transform.FindChild("reloadButton/separator");
		this.m_ctrlSeparator = separatorTransform.GetComponent<SpriteText>();
		this.prev_clipSize = 0;
		this.prev_bulletCount = 0;
		Transform enemyDistanceTextTransform = base.transform.FindChild("enemyDistanceText");
		this.prev_time_secs = 0;
		// Z of 200 puts the enemy info in the same depth plane as the crosshair.
		this.m_enemyInfoPosition = new Vector3(0f, 0f, 200f);
		this.m_enemyDistanceText = enemyDistanceTextTransform.GetComponent<SpriteText>();
		Transform enemyHealthBarTransform = base.transform.FindChild("enemyHealthBar");
		this.m_enemyHealthBackBar = enemyHealthBarTransform.gameObject;
		// The filler bar is reached through the back bar and starts full.
		if (this.m_enemyHealthBackBar)
		{
			Transform fillerTransform = this.m_enemyHealthBackBar.transform.FindChild("filler");
			this.m_enemyHealthBar = fillerTransform.GetComponent<UIProgressBar>();
			this.m_enemyHealthBar.Value = 1f;
		}
		// Enemy info starts hidden until ShowEnemyHealthBar is called.
		this.HideEnemyHealthBar();
		Transform coverButtonTransform = base.transform.FindChild("coverButton");
		this.m_ctrlCoverButton = coverButtonTransform.GetComponent<UIStateToggleBtn>();
		this.m_ctrlCoverButton.SetInputDelegate(new EZInputDelegate(this.Debug_InputDelegate));
		Transform weaponIconTransform = base.transform.FindChild("reloadButton/weaponIcon");
		this.m_weaponIcon = weaponIconTransform.gameObject;
		Transform weaponChangeButtonTransform = base.transform.FindChild("weaponChangeButton");
		this.m_ctrlWeaponSwitchButton = weaponChangeButtonTransform.GetComponent<UIButton>();
		this.m_ctrlWeaponSwitchButton.SetInputDelegate(new EZInputDelegate(this.WeaponSwitch_InputDelegate));
		Transform shootingMarkerTransform = base.transform.FindChild("shootingMarker");
		this.m_shootingMarkerSample = shootingMarkerTransform.gameObject;
		Transform reloadAnimTransform = base.transform.FindChild("reloadAnim");
		this.m_reloadSprite = reloadAnimTransform.GetComponent<PackedSprite>();
		this.m_reloadAnim = this.m_reloadSprite.GetAnim("Reload");
		// Integer division; e.g. a 1334x750 screen gives a center of (667, 375). Pain indicators
		// are measured from this point.
		this.m_screenCenter = new Vector3((float)(Screen.width / 2), (float)(Screen.height / 2), 0f);
		// With a player present, the gameplay handlers take the place of the debug handlers set
		// above, and the shooting marker template is hidden.
		if (PlayerBehaviour.m_Instance)
		{
			this.m_ctrlFireButton.SetInputDelegate(new EZInputDelegate(this.FireButton_InputDelegate));
			this.m_ctrlScopeButton.SetInputDelegate(new EZInputDelegate(this.ScopeButton_InputDelegate));
			this.m_ctrlMoveLeftButton.SetInputDelegate(new EZInputDelegate(this.MoveLeftButton_InputDelegate));
			this.m_ctrlMoveRightButton.SetInputDelegate(new EZInputDelegate(this.MoveRightButton_InputDelegate));
			this.m_ctrlCoverButton.SetInputDelegate(new EZInputDelegate(this.CoverButton_InputDelegate));
			this.m_shootingMarkerSample.renderer.enabled = false;
		}
		Transform pauseButtonTransform = base.transform.FindChild("pauseButton");
		this.m_ctrlPauseButton = pauseButtonTransform.GetComponent<UIButton>();
		this.m_ctrlPauseButton.SetInputDelegate(new EZInputDelegate(this.PauseButton_InputDelegate));
		// Passing an empty array means no linked child objects; the reload group links the
		// counters, indicator, icon and refill bar under the reload button.
		this.m_cgPause = this.AddControlGroup(this.m_ctrlPauseButton, new string[0]);
		this.m_cgCover = this.AddControlGroup(this.m_ctrlCoverButton, new string[0]);
		this.m_cgSwitchWeapon = this.AddControlGroup(this.m_ctrlWeaponSwitchButton, new string[0]);
		this.m_cgMoveLeft = this.AddControlGroup(this.m_ctrlMoveLeftButton, new string[0]);
		this.m_cgMoveRight = this.AddControlGroup(this.m_ctrlMoveRightButton, new string[0]);
		this.m_cgFire = this.AddControlGroup(this.m_ctrlFireButton, new string[0]);
		this.m_cgScope = this.AddControlGroup(this.m_ctrlScopeButton, new string[0]);
		this.m_cgReload = this.AddControlGroup(this.m_ctrlReloadButton, new string[]
		{
			"ammoCounter",
			"clipCounter",
			"separator",
			"ammoIndicator",
			"weaponIcon",
			"refillAmmoBar"
		});
		UIButton medkitButton = base.transform.FindChild("medikit_01").GetComponent<UIButton>();
		this.m_cgMedkit = this.AddControlGroup(medkitButton, new string[]
		{
			"count_back",
			"count_back/value"
		});
		UIButton airstrikeButton = base.transform.FindChild("airstrike_02").GetComponent<UIButton>();
		this.m_cgAirstrike2 = this.AddControlGroup(airstrikeButton, new string[]
		{
			"count_back",
			"count_back/value"
		});
		this.m_enabled = true;
		this.m_switchScopeAfterSwitchCover = false;
		// Preloads the HUD image of each weapon in the backpack from Resources/WeaponHUD, keyed by
		// weapon item ID; items that are not weapons or have no texture are skipped.
		this.m_weaponImages = new Dictionary<string, Texture2D>();
		foreach (Item backpackItem in SaveManager.backpack.Items)
		{
			CfgWeaponItem weaponItem = Config.weaponsCollection.GetItemByID(backpackItem.ID);
			if (weaponItem != null)
			{
				Texture2D hudImage = Resources.Load("WeaponHUD/" + weaponItem.hud_image) as Texture2D;
				if (hudImage != null)
				{
					this.m_weaponImages.Add(weaponItem.ID, hudImage);
					Debug.Log(string.Concat(new object[]
					{
						"hud image ",
						weaponItem,
						" : ",
						hudImage
					}));
				}
			}
		}
		// The blood spots start hidden; ShowBloodSpot turns one on together with its animation.
		this.m_BloodSpotImages = new List<GameObject>();
		this.m_BloodSpotImages.Add(base.transform.FindChild("blood_spots/blood_1").gameObject);
		this.m_BloodSpotImages.Add(base.transform.FindChild("blood_spots/blood_2").gameObject);
		this.m_BloodSpotImages.Add(base.transform.FindChild("blood_spots/blood_3").gameObject);
		this.m_BloodSpotImages.Add(base.transform.FindChild("blood_spots/blood_4").gameObject);
		foreach (GameObject bloodSpot in this.m_BloodSpotImages)
		{
			bloodSpot.renderer.enabled = false;
		}
		GameObject bloodFlash = base.transform.FindChild("blood_flash").gameObject;
		this.m_BloodFlashImages = bloodFlash.transform.GetComponentsInChildren<Animation>();
		Animation[] bloodFlashImages = this.m_BloodFlashImages;
		for (int i = 0; i < bloodFlashImages.Length; i++)
		{
			Animation bloodFlashImage = bloodFlashImages[i];
			bloodFlashImage.renderer.enabled = false;
		}
		// The template fills slot 0 and clones fill the rest; all start hidden.
		Transform painIndicatorTransform = base.transform.FindChild("painIndicator");
		this.MakeClonesToArray(painIndicatorTransform.gameObject, this.m_painIndicators);
		GameObject[] painIndicators = this.m_painIndicators;
		for (int j = 0; j < painIndicators.Length; j++)
		{
			GameObject painIndicator = painIndicators[j];
			painIndicator.renderer.enabled = false;
		}
		// Builds the crosshair cache from each weapon's current parameters; it only exists when a
		// player exists, so SetCrosshair ignores any prefab that is not cached here.
		this.m_cachedCrosshairs = new Dictionary<HUD_Crosshair, GameObject>();
		if (PlayerBehaviour.m_Instance)
		{
			foreach (WeaponBehaviour weapon in PlayerBehaviour.m_Instance.m_weaponsObjects)
			{
				if (!(weapon == null))
				{
					// Instantiate only the first time a prefab is seen; the instance is parented
					// to the HUD and all its renderers are switched off until SetCrosshair shows
					// it.
					if (weapon.getCurrentParams().m_Crosshair != null && !this.m_cachedCrosshairs.ContainsKey(weapon.getCurrentParams().m_Crosshair))
					{
						GameObject crosshair = UnityEngine.Object.Instantiate(weapon.getCurrentParams().m_Crosshair.gameObject) as GameObject;
						crosshair.transform.parent = base.transform;
						crosshair.transform.localPosition = this.CROSSHAIR_POSITION;
						Renderer[] renderers = crosshair.GetComponentsInChildren<Renderer>();
						for (int k = 0; k < renderers.Length; k++)
						{
							Renderer crosshairRenderer = renderers[k];
							crosshairRenderer.enabled = false;
						}
						this.m_cachedCrosshairs.Add(weapon.getCurrentParams().m_Crosshair, crosshair);
					}
					// The scope crosshair goes into the same cache, keyed by its own prefab.
					if (weapon.getCurrentParams().m_scopeCrosshair != null && !this.m_cachedCrosshairs.ContainsKey(weapon.getCurrentParams().m_scopeCrosshair))
					{
						GameObject scopeCrosshair = UnityEngine.Object.Instantiate(weapon.getCurrentParams().m_scopeCrosshair.gameObject) as GameObject;
						scopeCrosshair.transform.parent = base.transform;
						scopeCrosshair.transform.localPosition = this.CROSSHAIR_POSITION;
						Renderer[] scopeRenderers = scopeCrosshair.GetComponentsInChildren<Renderer>();
						for (int l = 0; l < scopeRenderers.Length; l++)
						{
							Renderer scopeRenderer = scopeRenderers[l];
							scopeRenderer.enabled = false;
						}
						this.m_cachedCrosshairs.Add(weapon.getCurrentParams().m_scopeCrosshair, scopeCrosshair);
					}
				}
			}
		}
		this.m_scopeScale = default(Vector3);
		this.m_crosshairScale = 0f;
		this.m_tintAnimation = base.transform.FindChild("tint").GetComponent<Animation>();
		HUD_ControlsEventsHandling.m_gesturesEnabled = SaveManager.instance.settingsGesturesEnabled;
		PlayerHitsReactionData playerHitsReactionData = Config.playerHitsReactionData;
		// Config levels are percentages, e.g. 30 becomes 0.3, to match the 0..1 health fraction
		// used in Update.
		this.m_HealthFirstBlood = playerHitsReactionData.m_first_blood_health_level / 100f;
		this.m_HealthSecondBlood = playerHitsReactionData.m_second_blood_health_level / 100f;
		this.m_hudBloodEnabled = Config.commonSettings.hud_blood_enable;
		this.m_FireButtonPressed = false;
		// Added at runtime; StopLowHealthBeep and the low-health checks in Update drive it.
		this.m_lowHealthBeep = base.gameObject.AddComponent<LowHealthBeep>();
		this.m_cachedBasePlayerHealth = Config.commonSettings.PlayerHealth;
		// Registered last, so Instance never points at a half-initialised HUD.
		HUD_ControlsEventsHandling.m_Instance = this;
	}

	/// <summary>
	/// Wraps a control and the names of its linked objects in a ControlGroup, keeps it for
	/// per-frame updates, and returns the new group.
	/// </summary>
	private ControlGroup AddControlGroup(AutoSpriteControlBase control, params string[] linkedObjects)
	{
		this.m_controls.Add(new ControlGroup(control, linkedObjects));
		return this.m_controls[this.m_controls.Count - 1];
	}

	public void playTintAnimation(string name)
	{
		this.m_tintAnimation.Play(name);
	}

	/// <summary>
	/// Sets the speed after Play, on the named clip's state.
	/// </summary>
	public void playTintAnimation(string name, float speed)
	{
		this.m_tintAnimation.Play(name);
		this.m_tintAnimation[name].speed = speed;
	}

	/// <summary>
	/// Fills the array with the sample in slot 0 and fresh copies in the remaining slots; an empty
	/// array is left as it is.
	/// </summary>
	private void MakeClonesToArray(GameObject sample, GameObject[] clones)
	{
		if (clones.Length > 0)
		{
			clones[0] = sample;
			for (int i = 1; i < clones.Length; i++)
			{
				clones[i] = (UnityEngine.Object.Instantiate(sample) as GameObject);
			}
		}
	}

	/// <summary>
	/// Links each usable backpack item to the HUD child named by its asset name, if that child has
	/// a UseableButton; then sets the timer's visibility.
	/// </summary>
	private void Start()
	{
		foreach (Item backpackItem in SaveManager.backpack.Items)
		{
			UseableItem useableItem = Config.useable.GetItemByID(backpackItem.ID);
			if (useableItem != null)
			{
				Transform buttonTransform = base.transform.FindChild(useableItem.assetName);
				if (buttonTransform != null)
				{
					UseableButton useableButton = buttonTransform.GetComponent<UseableButton>();
					if (useableButton)
					{
						useableButton.item = useableItem;
					}
					else
					{
						Debug.Log("invalid object pretends to be useable item prefab - doesn't have UseableButton component: " + useableItem.ID);
					}
				}
			}
		}
		// Run in Start rather than Awake; it reads SessionData's mission data.
		this.InitTimer();
	}

	/// <summary>
	/// Called at the end of every Update, after visibility and marking have been set for the frame.
	/// </summary>
	private void UpdateControlGroups()
	{
		foreach (ControlGroup controlGroup in this.m_controls)
		{
			controlGroup.Update();
		}
	}

	/// <summary>
	/// Copies the sprite colour into its mesh vertex colours only while the sprite's Animation is
	/// playing.
	/// </summary>
	private void UpdateVertexColor(SpriteBase sprite)
	{
		if (sprite.animation.isPlaying)
		{
			sprite.spriteMesh.UpdateColors(sprite.color);
		}
	}

	public bool GetEnabled()
	{
		return this.m_enabled;
	}

	/// <summary>
	/// Turning the HUD off also clears the fire flag, so the next Update sees the player shooting
	/// without the button held and calls StopShoot.
	/// </summary>
	public void SetEnabled(bool isEnabled)
	{
		this.m_enabled = isEnabled;
		if (!isEnabled)
		{
			this.m_FireButtonPressed = false;
		}
		this.HideNonInteractive(!this.m_enabled);
	}

	/// <summary>
	/// Hides or shows the health and armor bars and their texts, then recomputes the timer's
	/// visibility; InitTimer reads m_enabled, so SetEnabled assigns it before calling this.
	/// </summary>
	public void HideNonInteractive(bool tf)
	{
		this.m_ctrlHPBar.Hide(tf);
		this.m_ctrlArmorBar.Hide(tf);
		this.m_HPText.Hide(tf);
		this.m_ArmorText.Hide(tf);
		this.m_barsBack.Hide(tf);
		this.InitTimer();
		if (tf)
		{
			this.m_TimerText.animation.Stop();
		}
	}

	/// <summary>
	/// Swaps the icon texture only when the current weapon ID changes and an image was preloaded
	/// for it; the UVs are reset to the full texture and the sprite is sized to the texture's pixel
	/// size.
	/// </summary>
	private void UpdateWeaponImage()
	{
		string weaponItemID = PlayerBehaviour.m_Instance.getCurrentWeapon().m_weaponItemID;
		if (weaponItemID != this.m_currentWeaponID && this.m_weaponImages.ContainsKey(weaponItemID))
		{
			this.m_currentWeaponID = weaponItemID;
			Texture2D texture = this.m_weaponImages[weaponItemID];
			SimpleSprite iconSprite = this.m_weaponIcon.GetComponent<SimpleSprite>();
			iconSprite.SetUVs(new Rect(0f, 0f, 1f, 1f));
			iconSprite.renderer.material.mainTexture = texture;
			iconSprite.SetSize(texture.width, texture.height);
		}
	}

	/// <summary>
	/// Square root that keeps the sign, e.g. -9 gives -3 and 16 gives 4, so large touch deltas move
	/// the sight less than in proportion.
	/// </summary>
	private float SignSqrt(float val)
	{
		return (val < 0f) ? (-Mathf.Sqrt(-val)) : Mathf.Sqrt(val);
	}

	/// <summary>
	/// Places the enemy health bar above the crosshair and the distance text below it, then adds
	/// sway to the collimator and scope parts, clamps it and lets it decay.
	/// </summary>
	private void UpdateCrosshairImages()
	{
		if (this.m_currentCrosshair != null)
		{
			// The crosshair offset sets the spacing: e.g. offset 30 and bar height 10 put the bar
			// at y 40 and the text at y -30.
			float offset = this.m_currentCrosshair.GetComponent<HUD_Crosshair>().offset;
			this.m_enemyInfoPosition.y = offset + this.m_enemyHealthBar.height;
			this.m_enemyHealthBackBar.transform.position = this.m_enemyInfoPosition;
			this.m_enemyInfoPosition.y = -offset;
			this.m_enemyDistanceText.transform.position = this.m_enemyInfoPosition;
			Transform movingPart = null;
			// Only the collimator part follows touch movement; e.g. touch delta x 4 adds 2 times 2
			// = 4 to the x offset.
			if (this.m_collimatorPart != null)
			{
				Vector3 touchDelta = PlayerEngineBehaviour.Instance.touchDelta;
				this.m_collimatorOffset.x = this.m_collimatorOffset.x + this.SignSqrt(touchDelta.x) * COLLIMATOR_FLEXIBILITY_X;
				this.m_collimatorOffset.y = this.m_collimatorOffset.y + this.SignSqrt(touchDelta.y) * COLLIMATOR_FLEXIBILITY_Y;
				movingPart = this.m_collimatorPart;
			}
			// When a scope part exists it is the part that moves, even if a collimator part was
			// also found.
			if (this.m_scopePart != null)
			{
				movingPart = this.m_scopePart;
			}
			// Clamp first, then decay: at 60 fps the step is min(1/60 times 12, 1) = 0.2, so an
			// offset of 50 becomes 40 and a scale of 0.1 becomes 0.08.
			if (movingPart != null)
			{
				this.m_collimatorOffset.x = Mathf.Min(this.m_collimatorOffset.x, MAX_COLLIMATOR_OFFSET_X);
				this.m_collimatorOffset.x = Mathf.Max(this.m_collimatorOffset.x, -MAX_COLLIMATOR_OFFSET_X);
				this.m_collimatorOffset.y = Mathf.Min(this.m_collimatorOffset.y, MAX_COLLIMATOR_OFFSET_Y);
				this.m_collimatorOffset.y = Mathf.Max(this.m_collimatorOffset.y, -MAX_COLLIMATOR_OFFSET_Y);
				float shift = Mathf.Min(Time.deltaTime * COLLIMATOR_SHIFT_SPEED, 1f);
				this.m_collimatorOffset.x = this.m_collimatorOffset.x - this.m_collimatorOffset.x * shift;
				this.m_collimatorOffset.y = this.m_collimatorOffset.y - this.m_collimatorOffset.y * shift;
				this.m_crosshairScale -= this.m_crosshairScale * shift;
				this.m_scopeScale.x = 1f + this.m_crosshairScale;
				this.m_scopeScale.y = 1f + this.m_crosshairScale;
				this.m_scopeScale.z = 1f + this.m_crosshairScale;
				// The same scale is applied on all three axes.
				movingPart.transform.localPosition = this.m_collimatorOffset;
				movingPart.transform.localScale = this.m_scopeScale;
			}
		}
	}

	/// <summary>
	/// Kick on each shot: the scale jumps to 0.1, x moves by -2..1 and y by 5..9, because integer
	/// Random.Range excludes its max; UpdateCrosshairImages then eases both back.
	/// </summary>
	public void SetCrosshairShootQuake()
	{
		this.m_crosshairScale = 0.1f;
		this.m_collimatorOffset.x = this.m_collimatorOffset.x + (float)UnityEngine.Random.Range(-2, 2);
		this.m_collimatorOffset.y = this.m_collimatorOffset.y + (float)UnityEngine.Random.Range(5, 10);
	}

	/// <summary>
	/// On app pause, opens the pause menu unless a SceneLoader exists or a popup is already up;
	/// this checks the component's enabled flag, not m_enabled.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			if (UnityEngine.Object.FindObjectOfType(typeof(SceneLoader)) != null)
			{
				return;
			}
			if (this.enabled && !PopupsManager.instance.isPopupActive)
			{
				this.ShowPauseMenu();
			}
		}
	}

	/// <summary>
	/// Per-frame HUD refresh, in this order: capability flags, control visibility and marks, ammo,
	/// health, armor, crosshair, reload animation, the pending scope switch, back key and shooting
	/// state, and finally the control groups.
	/// </summary>
	private void Update()
	{
		PlayerBehaviour player = PlayerBehaviour.m_Instance;
		PlayerEngineBehaviour playerEngine = PlayerEngineBehaviour.Instance;
		bool isMoving = false;
		// Nothing can be used while the player is moving or the HUD is off; scope, cover and
		// weapon switch also wait for a weapon change, and cover needs a position that allows it.
		// Without an engine the flags keep their last values.
		if (playerEngine != null)
		{
			isMoving = playerEngine.isMoving;
			this.m_canFire = (!isMoving && this.m_enabled);
			this.m_canMove = (!isMoving && this.m_enabled);
			this.m_canScope = (!isMoving && !player.isWeaponChanging() && this.m_enabled);
			this.m_canCover = (playerEngine.CurrentPosition.CanCover && !isMoving && !player.isWeaponChanging() && this.m_enabled);
			this.m_canSwitchWeapon = (!isMoving && !player.isWeaponChanging() && this.m_enabled);
		}
		if (playerEngine != null && player != null)
		{
			WeaponBehaviour currentWeapon = player.getCurrentWeapon();
			int pointsCount = playerEngine.Points.Count;
			int currentPositionID = playerEngine.CurrentPositionID;
			int ammoPositionIndex = playerEngine.AmmoPositionIndex;
			bool isReloading = player.IsReloading();
			bool noRefillerRight = !playerEngine.IsRefillerRight();
			bool noRefillerLeft = !playerEngine.IsRefillerLeft();
			// The move buttons also hide at the ends of the position list, e.g. with 5 points at
			// ID 4 only left stays available.
			bool cannotMoveLeft = !this.m_canMove || currentPositionID <= 0;
			bool cannotMoveRight = !this.m_canMove || currentPositionID >= pointsCount - 1;
			this.m_grenadeMarker.renderer.enabled = GrenadeHandler.HaveGrenades;
			this.m_cgPause.SetVisibility(this.m_enabled);
			this.m_cgMedkit.SetVisibility(this.m_canFire);
			this.m_cgAirstrike2.SetVisibility(this.m_canFire);
			this.m_cgReload.SetVisibility(this.m_canFire);
			this.m_cgCover.SetVisibility(this.m_canCover);
			this.m_cgScope.SetVisibility(this.m_canScope);
			this.m_cgSwitchWeapon.SetVisibility(this.m_canSwitchWeapon);
			this.m_cgFire.SetVisibility(this.m_canFire);
			this.m_cgMoveLeft.SetVisibility(!cannotMoveLeft);
			this.m_cgMoveRight.SetVisibility(!cannotMoveRight);
			// Ammo icons on the move buttons show only when a refiller lies that way and the
			// button group is enabled.
			this.m_rightAmmoIcon.Hide(noRefillerRight || !this.m_cgMoveRight.Enabled());
			this.m_leftAmmoIcon.Hide(noRefillerLeft || !this.m_cgMoveLeft.Enabled());
			this.UpdateWeaponImage();
			this.UpdateCrosshairImages();
			this.UpdatePainIndicators();
			this.UpdateTimer();
			this.m_reloadSprite.renderer.enabled = isReloading;
			// Counters show shots rather than raw bullets, e.g. 24 bullets with a shot count of 8
			// shows 3, and the reserve is total count minus loaded.
			int shotCount = currentWeapon.getCurrentParams().m_shotCount;
			int bullets = currentWeapon.GetBullets();
			int clipSize = currentWeapon.getCurrentParams().m_clipSize;
			int bulletsCount = currentWeapon.getCurrentParams().m_bulletsCount;
			// Text and indicator are rebuilt only when one of the three cached values changes.
			if (bullets != this.prev_bulletCount || bulletsCount != this.prev_totalSize || clipSize != this.prev_clipSize)
			{
				int maxBulletsCount = currentWeapon.getCurrentParams().m_maxBulletsCount;
				this.prev_bulletCount = bullets;
				this.prev_clipSize = clipSize;
				this.prev_totalSize = bulletsCount;
				this.m_ctrlAmmoCounter.Text = (bullets / shotCount).ToString();
				this.m_ctrlClipCounter.Text = ((bulletsCount - bullets) / shotCount).ToString();
				float bulletsInClipPercentage = currentWeapon.GetBulletsInClipPercentage();
				// Low ammo plays the indicator animation; otherwise the indicator is reset to
				// white and stopped.
				if (bulletsInClipPercentage <= LOW_AMMO_WARNING_PERCENTAGE)
				{
					this.m_ammoIndicator.animation.Play();
				}
				else
				{
					this.m_ammoIndicator.SetColor(Color.white);
					this.m_ammoIndicator.animation.Stop();
				}
			}
			// With no bullets left, the move button toward a refiller is marked, or the cover
			// button when there is none on either side; the ammo icons take the same marked
			// colour.
			this.m_cgCover.SetMarked(bulletsCount <= 0 && noRefillerLeft && noRefillerRight);
			this.m_cgMoveLeft.SetMarked(bulletsCount <= 0 && !noRefillerLeft);
			this.m_cgMoveRight.SetMarked(bulletsCount <= 0 && !noRefillerRight);
			this.m_leftAmmoIcon.SetColor((bulletsCount <= 0 && !noRefillerLeft) ? ControlGroup.COLOR_MARKED : ControlGroup.COLOR_ENABLED);
			this.m_rightAmmoIcon.SetColor((bulletsCount <= 0 && !noRefillerRight) ? ControlGroup.COLOR_MARKED : ControlGroup.COLOR_ENABLED);
			this.UpdateVertexColor(this.m_ammoIndicator);
			// The refill bar follows refill progress only at positions that have a dispenser.
			if (PlayerEngineBehaviour.Instance.CurrentPosition.HasDispencer)
			{
				this.m_ctrlRefillAmmo.Value = PlayerBehaviour.m_Instance.refillAmmoProgress;
			}
			// Health as a fraction of the config base health, floored at 0; e.g. 42.3 of 100 gives
			// 0.423.
			float healthFraction = player.currentHealth / this.m_cachedBasePlayerHealth;
			if (healthFraction < 0f)
			{
				healthFraction = 0f;
			}
			// Damage is the drop since the last HP value; the text rounds up, so 0.423 shows 43.
			if (!this.IsFloatEquals(this.m_ctrlHPBar.Value, healthFraction))
			{
				float damage = this.m_ctrlHPBar.Value - healthFraction;
				// CeilToInt keeps any health above zero from showing as 0.
				int healthPercent = Mathf.CeilToInt(healthFraction * 100f);
				this.m_ctrlHPBar.Value = healthFraction;
				this.m_HPText.Text = healthPercent.ToString();
				if (healthFraction < 1f)
				{
					if (this.m_ctrlHPBar.animation != null)
					{
						this.m_ctrlHPBar.animation.Play();
					}
					if (this.m_hudBloodEnabled)
					{
						this.ShowBloodSpots(damage);
					}
				}
				// At or below the first level the flash renderers turn on, and below the second
				// level the fast clip plays; e.g. levels 0.3 and 0.15 with health 0.1 play the
				// fast clip.
				bool lowHealth = healthFraction <= this.m_HealthFirstBlood;
				if (this.m_hudBloodEnabled)
				{
					bool veryLowHealth = healthFraction < this.m_HealthSecondBlood;
					Animation[] bloodFlashImages = this.m_BloodFlashImages;
					for (int i = 0; i < bloodFlashImages.Length; i++)
					{
						Animation bloodFlash = bloodFlashImages[i];
						bloodFlash.renderer.enabled = lowHealth;
						if (lowHealth)
						{
							bloodFlash.animation.Play(veryLowHealth ? "lowHealthBloodFast" : "lowHealthBlood");
						}
					}
				}
				// The beep starts when entering low health and stops when leaving it; this only
				// runs on frames where health changed.
				if (!this.m_flashBloodWasVisibleOnPreviousFrame)
				{
					if (lowHealth)
					{
						this.m_lowHealthBeep.StartBeep();
					}
				}
				else if (!lowHealth)
				{
					this.m_lowHealthBeep.StopBeep();
				}
				this.m_flashBloodWasVisibleOnPreviousFrame = lowHealth;
			}
			this.UpdateVertexColor(this.m_ctrlHPBar);
			// Hides each blood spot once its animation has finished.
			if (this.m_hudBloodEnabled)
			{
				foreach (GameObject bloodSpot in this.m_BloodSpotImages)
				{
					if (!bloodSpot.animation.isPlaying)
					{
						bloodSpot.renderer.enabled = false;
					}
				}
			}
			int armorPercent = player.armorPercent;
			// The armor bar stores a 0..1 value, so the integer percent is compared with value
			// times 100.
			if (!this.IsFloatEquals((float)armorPercent, this.m_ctrlArmorBar.Value * 100f))
			{
				this.m_ctrlArmorBar.Value = (float)armorPercent / 100f;
				this.m_ArmorText.Text = armorPercent.ToString();
			}
			bool noRefillers = noRefillerRight && noRefillerLeft;
			this.m_ctrlCoverButton.SetState(player.IsInCover() ? 1 : 0);
			this.m_ctrlScopeButton.SetState(currentWeapon.IsScopeMode ? 1 : 0);
			// No crosshair while the HUD is off, in cover or reloading; otherwise it is switched
			// when the weapon's crosshair prefab differs from the current one.
			if (!this.m_enabled || player.IsInCover() || player.IsReloading())
			{
				if (this.m_currentCrosshair != null)
				{
					this.SetCrosshair(null);
				}
			}
			else if (this.m_currentCrosshairPrefab != currentWeapon.CurrentCrosshairPrefab)
			{
				this.SetCrosshair(currentWeapon.CurrentCrosshairPrefab);
			}
			// Starts the reload clip once per reload, with the framerate set so it ends with the
			// reload, e.g. 12 frames over 1.5 s gives 8 fps; it is stopped once reloading ends.
			if (player.IsReloading())
			{
				if (!this.m_reloadSprite.IsAnimating())
				{
					float reloadTimeLeft = player.getPlayerModelBehaviour().reloadTimeLeft;
					this.m_reloadAnim.framerate = (float)this.m_reloadAnim.GetFrameCount() / reloadTimeLeft;
					this.m_reloadSprite.PlayAnim(this.m_reloadAnim);
				}
			}
			else if (this.m_reloadSprite.IsAnimating())
			{
				this.m_reloadSprite.StopAnim();
			}
		}
		// Second half of SwitchScope from cover: runs each frame until the player has left cover.
		if (this.m_switchScopeAfterSwitchCover)
		{
			if (!player.IsInCover())
			{
				this.m_switchScopeAfterSwitchCover = false;
				this.SwitchScope();
			}
		}
		this.UpdateBackKey();
		this.SimulateEventsByKeyboard();
		// Stops shooting when the player still shoots but the fire button is no longer held, e.g.
		// after SetEnabled(false).
		if (PlayerBehaviour.m_Instance.IsShooting() && !this.m_FireButtonPressed)
		{
			this.StopShoot();
		}
		this.UpdateControlGroups();
	}

	/// <summary>
	/// Hides each pain indicator whose animation has finished, which frees that slot for
	/// AddPainIndicator.
	/// </summary>
	private void UpdatePainIndicators()
	{
		GameObject[] painIndicators = this.m_painIndicators;
		for (int i = 0; i < painIndicators.Length; i++)
		{
			GameObject painIndicator = painIndicators[i];
			if (!painIndicator.animation.isPlaying)
			{
				painIndicator.renderer.enabled = false;
			}
		}
	}

	/// <summary>
	/// Puts the hit direction in the first free slot of three; with all three busy the hit is not
	/// shown. Nothing is shown while blood is off in config or the HUD is off.
	/// </summary>
	public void AddPainIndicator(Vector3 position)
	{
		if (this.m_hudBloodEnabled && this.m_enabled)
		{
			GameObject[] painIndicators = this.m_painIndicators;
			for (int i = 0; i < painIndicators.Length; i++)
			{
				GameObject painIndicator = painIndicators[i];
				if (this.ShowPainIndicator(position, painIndicator))
				{
					return;
				}
			}
		}
	}

	/// <summary>
	/// Returns false if the slot is already showing; otherwise points the indicator toward the hit
	/// and starts its animation.
	/// </summary>
	public bool ShowPainIndicator(Vector3 position, GameObject painIndicator)
	{
		if (!painIndicator.renderer.enabled)
		{
			painIndicator.renderer.enabled = true;
			// Screen offset of the hit from the screen center, flattened to the screen plane.
			Vector3 screenOffset = Camera.main.WorldToScreenPoint(position);
			screenOffset -= this.m_screenCenter;
			screenOffset.z = 0f;
			// The angle is measured from screen left and made negative for hits above the center
			// (cross.z equals the offset's y), e.g. straight above gives -90 and straight right
			// gives 180.
			Vector3 cross = Vector3.Cross(screenOffset, Vector3.left);
			float angle = Vector3.Angle(screenOffset, Vector3.left);
			if (cross.z > 0f)
			{
				angle = -angle;
			}
			Vector3 eulerAngles = Vector3.zero;
			eulerAngles.z = angle;
			painIndicator.animation.Play();
			painIndicator.transform.eulerAngles = eulerAngles;
			return true;
		}
		return false;
	}

	private void SimulateEventsByKeyboard()
	{
	}

	/// <summary>
	/// Escape, which is also Android's back key, opens the pause menu, but only while the HUD is
	/// enabled.
	/// </summary>
	private void UpdateBackKey()
	{
		if (!this.m_enabled)
		{
			return;
		}
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			this.ShowPauseMenu();
		}
	}

	/// <summary>
	/// Switches every renderer under the current crosshair instance; does nothing when there is
	/// none.
	/// </summary>
	private void SetCurrentCrosshairVisibility(bool visibility)
	{
		if (this.m_currentCrosshair != null)
		{
			Renderer[] renderers = this.m_currentCrosshair.GetComponentsInChildren<Renderer>();
			for (int i = 0; i < renderers.Length; i++)
			{
				Renderer renderer = renderers[i];
				renderer.enabled = visibility;
			}
		}
	}

	/// <summary>
	/// Shows the cached instance for a prefab and hides the previous one; null hides the crosshair
	/// and clears the parts. A prefab that is not cached leaves everything unchanged.
	/// </summary>
	private void SetCrosshair(HUD_Crosshair crosshair)
	{
		if (crosshair != null)
		{
			if (crosshair.name.Contains("scope"))
			{
				Debug.Log("scope");
			}
			if (!this.m_cachedCrosshairs.ContainsKey(crosshair))
			{
				return;
			}
			this.m_currentCrosshairPrefab = crosshair;
			GameObject cachedCrosshair = this.m_cachedCrosshairs[crosshair];
			// The collimator and scope parts and the sprites used for tinting are looked up again
			// only when the instance really changes.
			if (cachedCrosshair != this.m_currentCrosshair)
			{
				this.SetCurrentCrosshairVisibility(false);
				this.m_currentCrosshair = cachedCrosshair;
				this.m_collimatorPart = this.m_currentCrosshair.transform.FindChild("collimatorPart");
				this.m_scopePart = this.m_currentCrosshair.transform.FindChild("scopePart");
				this.m_currentCrosshairSprites = this.m_currentCrosshair.GetComponentsInChildren<PackedSprite>();
				this.SetCurrentCrosshairVisibility(true);
			}
		}
		else
		{
			this.SetCurrentCrosshairVisibility(false);
			this.m_currentCrosshair = null;
			this.m_collimatorPart = null;
			this.m_scopePart = null;
			this.m_currentCrosshairPrefab = null;
		}
	}

	/// <summary>
	/// Random.Range(0, 2) gives 0 or 1, so this is true half the time.
	/// </summary>
	private bool ThrowCoin()
	{
		return UnityEngine.Random.Range(0, 2) == 0;
	}

	/// <summary>
	/// Inclusive range: RandomRange(1, 2) returns 1 or 2.
	/// </summary>
	private int RandomRange(int min, int max)
	{
		return UnityEngine.Random.Range(min, max + 1);
	}

	/// <summary>
	/// Shows the requested spot or, if it is already visible, the next lower free one; returns
	/// false when none from spotId down to 0 is free.
	/// </summary>
	private bool ShowBloodSpot(int spotId)
	{
		if (spotId < 0)
		{
			return false;
		}
		GameObject bloodSpot = this.m_BloodSpotImages[spotId];
		if (bloodSpot.renderer.enabled)
		{
			return this.ShowBloodSpot(spotId - 1);
		}
		// Random magnitude with a random sign on each axis, e.g. 300 and 200 can land at (-300,
		// 200, 100).
		int posX = UnityEngine.Random.Range(BLOOD_SPOT_POS_X_MIN, BLOOD_SPOT_POS_X_MAX);
		posX = ((!this.ThrowCoin()) ? (-posX) : posX);
		int posY = UnityEngine.Random.Range(BLOOD_SPOT_POS_Y_MIN, BLOOD_SPOT_POS_Y_MAX);
		posY = ((!this.ThrowCoin()) ? (-posY) : posY);
		bloodSpot.renderer.enabled = true;
		bloodSpot.animation.Play();
		bloodSpot.transform.position = new Vector3((float)posX, (float)posY, 100f);
		return true;
	}

	/// <summary>
	/// More damage favours higher spot indices or two spots; e.g. a loss of 0.02 falls in the
	/// second band and shows spot 1 or 2, and a loss of 0.1 shows spot 3 or spots 0/1 plus 2.
	/// </summary>
	private void ShowBloodSpots(float damage)
	{
		if (damage < BLOOD_SPOT_LEVEL_1)
		{
			this.ShowBloodSpot(this.RandomRange(0, 1));
		}
		else if (damage < BLOOD_SPOT_LEVEL_2)
		{
			this.ShowBloodSpot(this.RandomRange(1, 2));
		}
		else if (damage < BLOOD_SPOT_LEVEL_3)
		{
			if (this.ThrowCoin())
			{
				this.ShowBloodSpot(this.RandomRange(2, 3));
			}
			else
			{
				this.ShowBloodSpot(this.RandomRange(0, 1));
				this.ShowBloodSpot(this.RandomRange(1, 2));
			}
		}
		else if (this.ThrowCoin())
		{
			this.ShowBloodSpot(3);
		}
		else
		{
			this.ShowBloodSpot(this.RandomRange(0, 1));
			this.ShowBloodSpot(2);
		}
	}

	/// <summary>
	/// Always the integer screen center, the same way m_screenCenter is computed.
	/// </summary>
	public Vector3 CrosshairScreenPos()
	{
		return new Vector3((float)(Screen.width / 2), (float)(Screen.height / 2), 0f);
	}

	/// <summary>
	/// Shows the enemy health bar and distance text unless the player is in cover or holds a
	/// launcher-type weapon.
	/// </summary>
	public void ShowEnemyHealthBar()
	{
		if (!PlayerBehaviour.m_Instance.IsInCover() && PlayerBehaviour.m_Instance.getCurrentWeapon().getCurrentParams().m_weaponType != WeaponParameters.WeaponType.Launcher)
		{
			if (this.m_enemyHealthBar)
			{
				this.m_enemyHealthBar.Hide(false);
			}
			if (this.m_enemyHealthBackBar)
			{
				this.m_enemyHealthBackBar.renderer.enabled = true;
			}
			this.m_enemyDistanceText.Hide(false);
		}
	}

	/// <summary>
	/// Hides the enemy info and sets the crosshair back to its in-range colour.
	/// </summary>
	public void HideEnemyHealthBar()
	{
		if (this.m_enemyHealthBar)
		{
			this.m_enemyHealthBar.Hide(true);
		}
		if (this.m_enemyHealthBackBar)
		{
			this.m_enemyHealthBackBar.renderer.enabled = false;
		}
		this.m_enemyDistanceText.Hide(true);
		this.SetCrosshairColor(this.COLOR_CROSSHAIR_NORMAL);
	}

	/// <summary>
	/// Tints every PackedSprite of the current crosshair; does nothing when none has been shown
	/// yet.
	/// </summary>
	public void SetCrosshairColor(Color color)
	{
		if (this.m_currentCrosshairSprites != null)
		{
			PackedSprite[] currentCrosshairSprites = this.m_currentCrosshairSprites;
			for (int i = 0; i < currentCrosshairSprites.Length; i++)
			{
				PackedSprite packedSprite = currentCrosshairSprites[i];
				packedSprite.SetColor(color);
			}
		}
	}

	/// <summary>
	/// At or beyond the weapon's m_effectiveRange2 the text shows the localized out-of-range string
	/// in red and the crosshair turns red; nearer, the text is cleared and the crosshair colour is
	/// normal.
	/// </summary>
	public void SetEnemyDistance(float enemyDistance)
	{
		if (PlayerBehaviour.m_Instance.getCurrentWeapon().getCurrentParams().m_effectiveRange2 <= enemyDistance)
		{
			this.m_enemyDistanceText.SetColor(Color.red);
			this.m_enemyDistanceText.Text = TextManager.getString("gameplay_out_of_range");
			this.SetCrosshairColor(this.COLOR_CROSSHAIR_OUT_OF_RANGE);
		}
		else
		{
			this.m_enemyDistanceText.Text = string.Empty;
			this.SetCrosshairColor(this.COLOR_CROSSHAIR_NORMAL);
		}
	}

	public void SetEnemyHealthBarValue(float value)
	{
		if (this.m_enemyHealthBar)
		{
			this.m_enemyHealthBar.Value = value;
		}
	}

	/// <summary>
	/// At most one marker per transform: clones the hidden template, parents it to the HUD and
	/// gives it the target and world offset that HUD_PlacementByWorldTransform uses.
	/// </summary>
	public void AddMarkerForTransform(Transform tr, Vector3 world_offset)
	{
		if (this.FindMarkerForTransform(tr) != null)
		{
			return;
		}
		if (this.m_shootingMarkerSample)
		{
			GameObject marker = UnityEngine.Object.Instantiate(this.m_shootingMarkerSample) as GameObject;
			HUD_PlacementByWorldTransform placement = marker.GetComponent<HUD_PlacementByWorldTransform>();
			if (placement)
			{
				placement.target_transform = tr;
				placement.renderer.enabled = true;
				placement.transform.parent = base.transform;
				placement.world_offset_vector = world_offset;
			}
		}
	}

	/// <summary>
	/// Linear search over all HUD_PlacementByWorldTransform children, including the template, which
	/// is skipped only because its target differs.
	/// </summary>
	private GameObject FindMarkerForTransform(Transform tr)
	{
		HUD_PlacementByWorldTransform[] placements = base.GetComponentsInChildren<HUD_PlacementByWorldTransform>();
		for (int i = 0; i < placements.Length; i++)
		{
			HUD_PlacementByWorldTransform placement = placements[i];
			if (placement.target_transform == tr)
			{
				return placement.gameObject;
			}
		}
		return null;
	}

	/// <summary>
	/// Destroys the marker for this transform, if there is one.
	/// </summary>
	public void RemoveMarkerForTransform(Transform tr)
	{
		GameObject marker = this.FindMarkerForTransform(tr);
		if (marker)
		{
			UnityEngine.Object.Destroy(marker);
		}
	}

	/// <summary>
	/// Destroys every marker except the template, so AddMarkerForTransform can still clone it.
	/// </summary>
	public void RemoveAllMarkers()
	{
		HUD_PlacementByWorldTransform[] placements = base.GetComponentsInChildren<HUD_PlacementByWorldTransform>();
		for (int i = 0; i < placements.Length; i++)
		{
			HUD_PlacementByWorldTransform placement = placements[i];
			if (placement.gameObject != this.m_shootingMarkerSample)
			{
				UnityEngine.Object.Destroy(placement.gameObject);
			}
		}
	}

	/// <summary>
	/// Targets of the markers whose pressed flag is set, leaving out the template.
	/// </summary>
	public List<Transform> GetPressedMarkersTransforms()
	{
		List<Transform> pressedTransforms = new List<Transform>();
		HUD_PlacementByWorldTransform[] placements = base.GetComponentsInChildren<HUD_PlacementByWorldTransform>();
		for (int i = 0; i < placements.Length; i++)
		{
			HUD_PlacementByWorldTransform placement = placements[i];
			if (!(placement.gameObject == this.m_shootingMarkerSample) && placement.pressed)
			{
				pressedTransforms.Add(placement.target_transform);
			}
		}
		return pressedTransforms;
	}

	/// <summary>
	/// Forwards the state to the marker's SwitchMarker handler through SendMessage.
	/// </summary>
	public void SwitchMarkerForTransform(Transform tr, bool state)
	{
		GameObject marker = this.FindMarkerForTransform(tr);
		if (marker)
		{
			marker.SendMessage("SwitchMarker", state);
		}
	}

	/// <summary>
	/// The timer shows only when the mission has a time limit and the HUD is enabled; with no
	/// mission data it stays hidden.
	/// </summary>
	private void InitTimer()
	{
		bool hasTimeLimit = false;
		if (SessionData.instance.missionData != null)
		{
			hasTimeLimit = (SessionData.instance.missionData.TimeLimitType != MissionData.TimeLimit.NotUsed);
		}
		this.m_TimerTextRenderer.enabled = (hasTimeLimit && this.m_enabled);
	}

	/// <summary>
	/// Rebuilds the text only when the whole second changes; under WARN_TIME it turns red and
	/// pulses while the HUD is enabled.
	/// </summary>
	private void UpdateTimer()
	{
		if (SessionData.instance.missionData == null)
		{
			return;
		}
		if (this.m_TimerTextRenderer.enabled)
		{
			int secondsLeft = (int)GameplayManager.m_Instance.GameTimeLeft;
			if (this.prev_time_secs != secondsLeft)
			{
				this.prev_time_secs = secondsLeft;
				if (secondsLeft < WARN_TIME)
				{
					this.m_TimerText.SetColor(this.COLOR_TIMER_WARNING);
					if (this.m_enabled)
					{
						this.m_TimerText.animation.Play();
					}
				}
				else
				{
					this.m_TimerText.SetColor(this.COLOR_TIMER_NORMAL);
				}
				// Minutes and seconds with two digits each, e.g. 75 seconds shows 01:15.
				this.m_TimerText.Text = string.Format("{0:D2}:{1:D2}", secondsLeft / 60, secondsLeft % 60);
			}
		}
	}

	/// <summary>
	/// The scope, cover, pause, weapon and reload handlers all act on a press only, through
	/// CheckControlPressed.
	/// </summary>
	public void ScopeButton_InputDelegate(ref POINTER_INFO ptr)
	{
		if (this.CheckControlPressed(ptr))
		{
			this.SwitchScope();
		}
	}

	public void CoverButton_InputDelegate(ref POINTER_INFO ptr)
	{
		if (this.CheckControlPressed(ptr))
		{
			this.SwitchCover();
		}
	}

	public void PauseButton_InputDelegate(ref POINTER_INFO ptr)
	{
		if (this.CheckControlPressed(ptr))
		{
			this.ShowPauseMenu();
		}
	}

	/// <summary>
	/// Press starts shooting only while the HUD is enabled; release, tap, move-off and release-off
	/// always stop it, so a disabled HUD can still end a burst.
	/// </summary>
	public void FireButton_InputDelegate(ref POINTER_INFO ptr)
	{
		if (ptr.targetObj == null)
		{
			return;
		}
		AutoSpriteControlBase control = ptr.targetObj as AutoSpriteControlBase;
		if (control == null)
		{
			return;
		}
		if (!control.enabled)
		{
			return;
		}
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.PRESS:
			if (this.m_enabled)
			{
				this.StartShoot();
			}
			break;
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
		case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
			this.StopShoot();
			break;
		}
	}

	/// <summary>
	/// True for a press on an enabled control while the HUD is enabled; targetObj has to be an
	/// AutoSpriteControlBase for the cast to work.
	/// </summary>
	private bool CheckControlPressed(POINTER_INFO ptr)
	{
		return this.m_enabled && ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS && ((AutoSpriteControlBase)ptr.targetObj).enabled;
	}

	public void WeaponSwitch_InputDelegate(ref POINTER_INFO ptr)
	{
		if (this.CheckControlPressed(ptr))
		{
			this.NextWeapon();
		}
	}

	public void AmmoReload_InputDelegate(ref POINTER_INFO ptr)
	{
		if (this.CheckControlPressed(ptr))
		{
			this.AmmoReload();
		}
	}

	public void MoveLeftButton_InputDelegate(ref POINTER_INFO ptr)
	{
		if (this.CheckControlPressed(ptr))
		{
			this.MovePlayerLeft();
		}
	}

	public void MoveRightButton_InputDelegate(ref POINTER_INFO ptr)
	{
		if (this.CheckControlPressed(ptr))
		{
			this.MovePlayerRight();
		}
	}

	/// <summary>
	/// Handler used when no player exists; on a press it prints the target and adds a HUD message.
	/// </summary>
	private void Debug_InputDelegate(ref POINTER_INFO ptr)
	{
		if (!this.m_enabled)
		{
			return;
		}
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			MonoBehaviour.print("[HUD] pressed " + ptr.targetObj);
			HUD_MessageManager.Instance.AddMessage("adfasf", 0);
		}
	}

	/// <summary>
	/// Pinch gesture, ignored while running: a negative delta leaves scope or else takes cover when
	/// standing, and a positive delta leaves cover or else enters scope. Each step needs the
	/// matching button to be enabled.
	/// </summary>
	private void OnZoomJesture(float delta)
	{
		if (!this.m_enabled)
		{
			return;
		}
		if (PlayerBehaviour.m_Instance)
		{
			if (PlayerBehaviour.m_Instance.IsRunning())
			{
				return;
			}
			// The scope check comes first, so a negative pinch while scoped only leaves scope.
			if (delta < 0f)
			{
				if (PlayerBehaviour.m_Instance.getCurrentWeapon().IsScopeMode)
				{
					if (this.m_ctrlScopeButton.enabled)
					{
						this.SwitchScope();
					}
				}
				else if (PlayerBehaviour.m_Instance.IsStanding() && this.m_ctrlCoverButton.enabled)
				{
					PlayerBehaviour.m_Instance.SwitchCover();
				}
			}
			else if (delta > 0f)
			{
				if (PlayerBehaviour.m_Instance.IsInCover())
				{
					if (this.m_ctrlCoverButton.enabled)
					{
						PlayerBehaviour.m_Instance.SwitchCover();
					}
				}
				else if (!PlayerBehaviour.m_Instance.getCurrentWeapon().IsScopeMode && this.m_ctrlScopeButton.enabled)
				{
					this.SwitchScope();
				}
			}
		}
	}

	/// <summary>
	/// Two-finger slide with a 30-unit threshold; vertical movement wins over horizontal, e.g. (50,
	/// 10) moves right but (50, 40) enters scope or leaves cover.
	/// </summary>
	private void OnTwoFingerSlideJesture(Vector3 delta_v)
	{
		if (!this.m_enabled)
		{
			return;
		}
		float verticalThreshold = 30f;
		float horizontalThreshold = 30f;
		if (PlayerBehaviour.m_Instance)
		{
			if (PlayerBehaviour.m_Instance.IsRunning())
			{
				return;
			}
			// Vertical slides mirror the pinch: down behaves like a negative pinch and up like a
			// positive one.
			if (delta_v.y < -verticalThreshold)
			{
				if (PlayerBehaviour.m_Instance.getCurrentWeapon().IsScopeMode)
				{
					if (this.m_ctrlScopeButton.enabled)
					{
						this.SwitchScope();
					}
				}
				else if (PlayerBehaviour.m_Instance.IsStanding() && this.m_ctrlCoverButton.enabled)
				{
					PlayerBehaviour.m_Instance.SwitchCover();
				}
			}
			else if (delta_v.y > verticalThreshold)
			{
				if (PlayerBehaviour.m_Instance.IsInCover())
				{
					if (this.m_ctrlCoverButton.enabled)
					{
						PlayerBehaviour.m_Instance.SwitchCover();
					}
				}
				else if (!PlayerBehaviour.m_Instance.getCurrentWeapon().IsScopeMode && this.m_ctrlScopeButton.enabled)
				{
					this.SwitchScope();
				}
			}
			else if (this.m_canMove && delta_v.x < -horizontalThreshold)
			{
				if (this.m_ctrlMoveLeftButton.enabled)
				{
					// Unlike MovePlayerLeft, the gesture checks the bounds itself and leaves scope
					// before moving.
					int leftPositionID = PlayerEngineBehaviour.Instance.CurrentPositionID - 1;
					if (leftPositionID >= 0)
					{
						if (PlayerBehaviour.m_Instance.getCurrentWeapon().IsScopeMode)
						{
							this.SwitchScope();
						}
						PlayerEngineBehaviour.Instance.MoveToPositionID(leftPositionID, false);
					}
				}
			}
			else if (this.m_canMove && delta_v.x > horizontalThreshold && this.m_ctrlMoveRightButton.enabled)
			{
				int rightPositionID = PlayerEngineBehaviour.Instance.CurrentPositionID + 1;
				if (rightPositionID < PlayerEngineBehaviour.Instance.Points.Count)
				{
					if (PlayerBehaviour.m_Instance.getCurrentWeapon().IsScopeMode)
					{
						this.SwitchScope();
					}
					PlayerEngineBehaviour.Instance.MoveToPositionID(rightPositionID, false);
				}
			}
		}
	}

	/// <summary>
	/// No bounds check here; the move buttons are hidden at the ends of the position list by
	/// Update. Scope is left before moving.
	/// </summary>
	private void MovePlayerLeft()
	{
		if (PlayerBehaviour.m_Instance.getCurrentWeapon().IsScopeMode)
		{
			this.SwitchScope();
		}
		int positionID = PlayerEngineBehaviour.Instance.CurrentPositionID - 1;
		PlayerEngineBehaviour.Instance.MoveToPositionID(positionID, false);
	}

	private void MovePlayerRight()
	{
		if (PlayerBehaviour.m_Instance.getCurrentWeapon().IsScopeMode)
		{
			this.SwitchScope();
		}
		int positionID = PlayerEngineBehaviour.Instance.CurrentPositionID + 1;
		PlayerEngineBehaviour.Instance.MoveToPositionID(positionID, false);
	}

	/// <summary>
	/// Ignored while reloading. When the player is not standing it takes cover off first and sets
	/// the flag, so Update finishes the scope switch once the player has left cover.
	/// </summary>
	private void SwitchScope()
	{
		if (PlayerBehaviour.m_Instance.IsReloading())
		{
			return;
		}
		if (!PlayerBehaviour.m_Instance.IsStanding())
		{
			this.SwitchCover();
			this.m_switchScopeAfterSwitchCover = true;
		}
		else
		{
			PlayerBehaviour.m_Instance.switchScope();
		}
	}

	/// <summary>
	/// Scope is turned off before the cover toggle, and the enemy info is hidden once the player is
	/// in cover.
	/// </summary>
	private void SwitchCover()
	{
		if (PlayerBehaviour.m_Instance.getCurrentWeapon().IsScopeMode)
		{
			PlayerBehaviour.m_Instance.switchScope();
		}
		PlayerBehaviour.m_Instance.SwitchCover();
		if (PlayerBehaviour.m_Instance.IsInCover())
		{
			this.HideEnemyHealthBar();
		}
	}

	/// <summary>
	/// Reloads only when the clip is not full and there are reserve bullets, e.g. 10 of 30 loaded
	/// with 90 total gives a reserve of 80; the cover variant is used while in cover.
	/// </summary>
	private void AmmoReload()
	{
		if (PlayerBehaviour.m_Instance.IsReloading() || PlayerBehaviour.m_Instance.IsRunning())
		{
			return;
		}
		int bullets = PlayerBehaviour.m_Instance.getCurrentWeapon().GetBullets();
		int reserveBullets = PlayerBehaviour.m_Instance.getCurrentWeapon().getCurrentParams().m_bulletsCount - bullets;
		int clipSize = PlayerBehaviour.m_Instance.getCurrentWeapon().getCurrentParams().m_clipSize;
		// Full clip or empty reserve: nothing happens.
		if (bullets < clipSize)
		{
			if (reserveBullets > 0)
			{
				if (PlayerBehaviour.m_Instance.IsInCover())
				{
					PlayerBehaviour.m_Instance.DoReloadCover();
				}
				else
				{
					PlayerBehaviour.m_Instance.DoReload();
				}
			}
		}
	}

	/// <summary>
	/// Opens the pause menu as a modal popup if one is assigned.
	/// </summary>
	private void ShowPauseMenu()
	{
		if (this.m_pauseMenu)
		{
			PopupsManager.instance.RunModalPopup(this.m_pauseMenu);
		}
	}

	/// <summary>
	/// Logs the click with the item ID and chapter number, then offers the buy popup if the player
	/// has enough money, or the in-app purchase popup if not.
	/// </summary>
	public void ShowBuyItemPopup(UseableButton button)
	{
		CFlurry.LogCustomEvent("FC_GAMEPLAY_ITEM_CLICKED", button.item.ID, SaveManager.instance.currentChapter.number);
		if (button.GetStoreItem().EnoughMoneyForBuy())
		{
			if (this.m_popupBuyItem)
			{
				PopupsManager.instance.RunModalPopup(this.m_popupBuyItem, button);
			}
		}
		else if (this.m_popupBuyIAP)
		{
			PopupsManager.instance.RunModalPopup(this.m_popupBuyIAP, button);
		}
	}

	/// <summary>
	/// The held flag is set even when shooting cannot start because of reloading or movement.
	/// </summary>
	private void StartShoot()
	{
		this.m_FireButtonPressed = true;
		if (!PlayerBehaviour.m_Instance.IsReloading() && !PlayerEngineBehaviour.Instance.isMoving)
		{
			PlayerBehaviour.m_Instance.StartShoot();
		}
	}

	/// <summary>
	/// Clears the held flag and always tells the player to stop.
	/// </summary>
	private void StopShoot()
	{
		this.m_FireButtonPressed = false;
		PlayerBehaviour.m_Instance.StopShoot();
	}

	/// <summary>
	/// Leaves scope through SwitchScope before moving to the next weapon.
	/// </summary>
	private void NextWeapon()
	{
		if (PlayerBehaviour.m_Instance.getCurrentWeapon().IsScopeMode)
		{
			this.SwitchScope();
		}
		PlayerBehaviour.m_Instance.nextWeapon();
	}
}
