using UnityEngine;

/// <summary>
/// The player's body beside PlayerBehaviour: plays the model's clips and times each action on its
/// clip, as EnemyModelHuman does, so the state machine can poll when an action is over. Cover clips
/// are picked by the position's ModelState, e.g. "cover_center_enter".
/// </summary>
public class PlayerModelBehaviour : MonoBehaviour
{
	public enum ModelState
	{
		Left,
		Center,
		Right
	}

	private enum Action
	{
		None,
		Reload,
		EnterCover,
		ExitCover,
		Other
	}

	private static readonly string[] COVER_PREFIX = { "cover_left_", "cover_center_", "cover_right_" };

	private static PlayerModelBehaviour s_instance;

	private Animation	m_animation;
	private Transform	m_model;
	private Transform	m_spine;
	private ModelState	m_modelState = ModelState.Center;
	private Action		m_action = Action.None;
	private float		m_actionTimeLeft;

	private Quaternion	m_spineRotationBefore;
	private Quaternion	m_spineRotationAfter;

	public CapsuleCollider headCollider;
	public CapsuleCollider bodyCollider;

	public static PlayerModelBehaviour Instance
	{
		get { return s_instance; }
	}

	/// <summary>
	/// True once the current timed action (a weapon swap part, cover move, reload...) has run its
	/// time.
	/// </summary>
	public bool AnimationComplete
	{
		get { return m_actionTimeLeft <= 0.0f; }
	}

	public float reloadTimeLeft
	{
		get { return m_action == Action.Reload ? Mathf.Max(m_actionTimeLeft, 0.0f) : 0.0f; }
	}

	private void Awake()
	{
		s_instance = this;

		// The Animation sits on the model, the first object at or below this one that has it.
		m_animation = GetComponentInChildren<Animation>();
		m_model = m_animation.transform;
		m_spine = Utils.FindTransform(m_model, "Bip01 Spine1");

		// Both colliders are capsules on the "Player" layer, which enemy rays and explosions test.
		int playerLayer = LayerMask.NameToLayer("Player");
		bodyCollider = Utils.FindTransform(m_model, "Bip01 Spine3").gameObject.AddComponent<CapsuleCollider>();
		bodyCollider.radius = 0.25f;
		bodyCollider.height = 0.8f;
		bodyCollider.gameObject.layer = playerLayer;

		headCollider = Utils.FindTransform(m_model, "Bip01 Head").gameObject.AddComponent<CapsuleCollider>();
		headCollider.radius = 0.15f;
		headCollider.height = 0.3f;
		headCollider.gameObject.layer = playerLayer;
	}

	private void Update()
	{
		m_actionTimeLeft -= Time.deltaTime;
	}

	public Transform GetModelTransform()
	{
		return m_model;
	}

	public void SetModelState(ModelState state)
	{
		m_modelState = state;
	}

	private string CoverAnimation(string action)
	{
		return COVER_PREFIX[(int)m_modelState] + action;
	}

	/// <summary>
	/// Plays the clip so that it lasts duration seconds; a duration of 0 keeps the clip's own
	/// length. A missing clip is reported, and the action still takes a given duration.
	/// </summary>
	private void PlayAnimation(Action action, string animName, float duration, float crossfade)
	{
		m_action = action;
		m_actionTimeLeft = duration;

		AnimationState state = m_animation[animName];
		if (state == null)
		{
			Assert.Throw("Cannot play animation \"" + animName + "\" for \"" + name + "\"");
			return;
		}

		if (duration <= 0.0f)
		{
			m_actionTimeLeft = state.length;
		}
		state.speed = state.length / m_actionTimeLeft;
		m_animation.CrossFade(animName, crossfade);
	}

	private void PlayAnimation(string animName)
	{
		PlayAnimation(Action.Other, animName, 0.0f, 0.3f);
	}

	private float AnimationLength(string animName)
	{
		AnimationState state = m_animation[animName];
		return state != null ? state.length : 0.0f;
	}

	public void DoIdle(bool inScope)
	{
		PlayAnimation(inScope ? "idle_scope" : "idle");
	}

	public void DoIdleCover()
	{
		PlayAnimation(CoverAnimation("idle"));
	}

	public void DoRefillCover()
	{
		PlayAnimation(CoverAnimation("refill"));
	}

	/// <summary>
	/// The reload clip is stretched to the weapon's reload time, e.g. a 2 s clip over 1 s plays at
	/// double speed.
	/// </summary>
	public void DoReload(float reloadTime)
	{
		PlayAnimation(Action.Reload, "reload", reloadTime, 0.3f);
	}

	public void DoReloadCover()
	{
		PlayAnimation(Action.Reload, CoverAnimation("reload"), 0.0f, 0.3f);
	}

	/// <summary>
	/// The run clip loops for the whole move; a run from cover uses its "_cover" variant when the
	/// model has one.
	/// </summary>
	public void DoRun(string animName, float runTime, bool wasInCover)
	{
		if (wasInCover && m_animation[animName + "_cover"] != null)
		{
			animName += "_cover";
		}
		PlayAnimation(animName);
		m_actionTimeLeft = runTime;
	}

	/// <summary>
	/// Each shot restarts the recoil clip, fitted into the weapon's time between shots.
	/// </summary>
	public void DoShoot(WeaponParameters weaponParams, bool inScope)
	{
		string animName = inScope ? "shoot_scope" : "shoot";
		PlayAnimation(Action.Other, animName, weaponParams.m_shotDuration, 0.0f);
		AnimationState state = m_animation[animName];
		if (state != null)
		{
			state.time = 0.0f;
		}
	}

	public void DoDeath(bool inCover)
	{
		PlayAnimation(inCover ? CoverAnimation("death") : "death");
	}

	public void DoEnterCover()
	{
		PlayAnimation(Action.EnterCover, CoverAnimation("enter"), 0.0f, 0.0f);
	}

	public void DoExitCover()
	{
		PlayAnimation(Action.ExitCover, CoverAnimation("exit"), 0.0f, 0.0f);
	}

	public bool IsEnteredCover()
	{
		return m_action == Action.EnterCover && m_actionTimeLeft <= 0.0f;
	}

	public bool IsExitedCover()
	{
		return m_action == Action.ExitCover && m_actionTimeLeft <= 0.0f;
	}

	public bool IsReloading()
	{
		return m_action == Action.Reload && m_actionTimeLeft > 0.0f;
	}

	public float EnterCoverDuration()
	{
		return AnimationLength(CoverAnimation("enter"));
	}

	public float ExitCoverDuration()
	{
		return AnimationLength(CoverAnimation("exit"));
	}

	public void DoWeaponSwapPart01()
	{
		PlayAnimation("weapon_swap_01");
	}

	public void DoWeaponSwapPart02()
	{
		PlayAnimation("weapon_swap_02");
	}

	public void DoWeaponSwapCoverPart01()
	{
		PlayAnimation(CoverAnimation("weapon_swap_01"));
	}

	public void DoWeaponSwapCoverPart02()
	{
		PlayAnimation(CoverAnimation("weapon_swap_02"));
	}

	public void DoWin(float celebrationTime)
	{
		PlayAnimation(Action.Other, "win", celebrationTime, 0.3f);
	}

	public void DoLose(float time)
	{
		PlayAnimation(Action.Other, "lose", time, 0.3f);
	}

	public void SetVisible(bool visible)
	{
		foreach (Renderer modelRenderer in m_model.GetComponentsInChildren<Renderer>())
		{
			modelRenderer.enabled = visible;
		}
	}

	/// <summary>
	/// Bends the spine by angle radians about a world axis after the animation has posed it. When
	/// no clip posed the bone since the last call, the last bend is undone first, so bends never
	/// add up.
	/// </summary>
	public void LateRotateSpineBone(Vector3 axis, float angle)
	{
		if (m_spine.localRotation == m_spineRotationAfter)
		{
			m_spine.localRotation = m_spineRotationBefore;
		}
		m_spineRotationBefore = m_spine.localRotation;
		m_spine.rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * m_spine.rotation;
		m_spineRotationAfter = m_spine.localRotation;
	}
}
