/*
 * A car in the race, player or rival (a plain object: its owner calls Update and LateUpdate each
 * frame). It joins the car's tuning (property manager), engine, lateral controller, lap timer, the
 * spline follower that moves it (CurvePosition) and its visible view. Each frame it runs the
 * engine and lateral movement, counts down the nitro, works out drifting and updates the view;
 * after that it takes the place of the car ahead when it has travelled further. It also resolves
 * its collisions: a hit from behind or into the car ahead changes speeds, a scrape pushes both
 * cars apart, and staying inside another car bleeds speed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RetroRacer.Utils;

public abstract class BaseCar
{
	private const float DRIFT_TIME_CURVE_TOLERANCE = 0.25f;
	private const float DRIFT_TIME_STRAIGHT_TOLERANCE = 0.6f;
	private const float COLLISION_PARTICLE_LIFETIME = 1f;

	private const int FRONT_COLLISION = 1;
	protected const int LATERAL_COLLISION = 2;

	protected CarEngine m_engine;
	protected CurvePosition m_curvePosition;
	protected CarLateralController m_lateralController;
	protected ICarPropertyManager m_propertyManager;

	protected bool m_lostControl;
	protected float m_curveTolerance;
	protected bool m_driftTimerRunning;
	protected bool m_isDriftingFromHardTurn;
	protected float m_nitroTimer;
	protected float m_lastNitroDuration;
	protected bool m_accelOverride;

	protected Dictionary<Collidable, int> m_collisionMap = new Dictionary<Collidable, int>();

	private bool m_isActive;
	private bool m_isNitroOn;
	private float m_driftTimer;
	private int m_hitByOthers;

	public Action<int> OnLapChange;
	public Action<int> OnNitro;
	public Action OnNitroFail;

	protected BaseCar(CurvePosition p_evaluator)
	{
		m_curvePosition = p_evaluator;
		m_propertyManager = new BaseCarPropertyManager();
		m_lateralController = new CarLateralController();
		LapTimes = new LapTimeCounter();

		if (m_curvePosition != null)
		{
			m_curvePosition.onLapChange += HandleLapChange;
		}

		GlobalConfiguration configuration = RRApplication.Instance.Configuration;
		m_curveTolerance = IsPlayer ? configuration.CurveTolerance : configuration.EnemyCurveTolerance;
	}

	#region Properties
	public ICarPropertyManager PropertyManager
	{
		get { return m_propertyManager; }
	}

	public ICarTrackView View { get; set; }

	public CarEngine CarEngine
	{
		get { return m_engine; }
	}

	public LapTimeCounter LapTimes { get; private set; }

	public CurvePosition Evaluator
	{
		get { return m_curvePosition; }
	}

	public bool IsActive
	{
		get { return m_isActive; }
		set
		{
			bool wasActive = m_isActive;
			m_isActive = value;
			if (!wasActive && value)
			{
				OnActivation();
			}
		}
	}

	/// <summary>
	/// 0 is the leader.
	/// </summary>
	public int RacePosition { get; set; }

	public virtual bool IsPlayer
	{
		get { return false; }
	}

	/// <summary>
	/// In units (meters) per second.
	/// </summary>
	public float CurrentSpeed
	{
		get { return m_propertyManager.GetCurrentSpeed(m_engine); }
	}

	public float CurrentSpeedKPH
	{
		get { return m_propertyManager.GetCurrentSpeedKPH(m_engine); }
	}

	public float CurrentSpeedKPHMasked
	{
		get { return m_propertyManager.GetCurrentSpeedKPHMasked(m_engine); }
	}

	public float NormalizedSpeed
	{
		get { return m_propertyManager.GetNormalizedSpeed(m_engine); }
	}

	public bool IsAccelerating
	{
		get { return m_engine.IsAccelerating; }
	}

	public bool IsNitroOn
	{
		get { return m_isNitroOn; }
		protected set
		{
			m_isNitroOn = value;
			m_engine.IsNitroOn = value;
			View.SetNitroOn(value);
		}
	}

	public bool IsDrifting { get; private set; }

	public float LateralOffset
	{
		get { return m_lateralController.CurrentOffset; }
	}

	/// <summary>
	/// The lateral offset the car had before its current collision began.
	/// </summary>
	public float CollisionLastLateralOffset { get; private set; }

	public float DriftSpeedTolerance
	{
		get { return RRApplication.Instance.Configuration.DriftSpeedToleranceKPH; }
	}

	public float DriftTimeCurveTolerance
	{
		get { return DRIFT_TIME_CURVE_TOLERANCE; }
	}

	public float DriftTimeStraightTolerance
	{
		get { return DRIFT_TIME_STRAIGHT_TOLERANCE; }
	}

	public virtual float DriftTimeTolerance
	{
		get { return DriftTimeStraightTolerance; }
	}

	/// <summary>
	/// Laps travelled since the start line (negative behind it at the start).
	/// </summary>
	public virtual float CurrentTravelled
	{
		get { return m_curvePosition.TravelledPercentage; }
	}
	#endregion

	#region Setup
	public virtual void SetBaseData(CarData p_data)
	{
		m_propertyManager.BaseCarData = p_data;
	}

	/// <summary>
	/// Also takes the model's nitro tuning (the base nitro data when it has none), which sets the
	/// nitro uses the car starts with.
	/// </summary>
	public virtual void SetCarModel(CarModel p_carModel)
	{
		m_propertyManager.SetCarModel(p_carModel);
		m_propertyManager.NitroData = p_carModel.NitroData != null ? p_carModel.NitroData : m_propertyManager.NitroData;
	}

	public virtual void InitializeEngine()
	{
		m_engine = new CarEngine(m_propertyManager.GetCarMaxSpeedKPH(), m_propertyManager.GetCarZeroToMax(), m_propertyManager.GetGearCurve(), m_propertyManager.GetBrakingForce());
		m_engine.SetController(this);
	}

	public void InitializeModel(GameObject p_modelPrefab)
	{
		View.Controller = this;
		View.InitializeModel(p_modelPrefab);
		View.TireListener.onTireChanged += OnTireChanged;
		CollisionLastLateralOffset = LateralOffset;
	}

	protected virtual void OnActivation()
	{
		LapTimes.StartTimer();
	}
	#endregion

	#region Frame
	public virtual void Update()
	{
		if (m_accelOverride)
		{
			m_accelOverride = false;
			m_engine.RefreshGears();
		}

		m_engine.UpdateEngine();
		m_lateralController.Update();

		if (m_isNitroOn)
		{
			m_nitroTimer -= TimeManager.deltaTime;
			if (m_nitroTimer <= 0f)
			{
				IsNitroOn = false;
			}
		}

		m_driftTimer = m_driftTimerRunning ? m_driftTimer + TimeManager.deltaTime : 0f;
		IsDrifting = (RRApplication.Instance.Configuration.DriftOnTolerance && m_driftTimerRunning && m_driftTimer >= DriftTimeTolerance) || m_isDriftingFromHardTurn;

		if (m_collisionMap.Count == 0 && m_hitByOthers == 0)
		{
			CollisionLastLateralOffset = LateralOffset;
		}

		View.LateralOffset = LateralOffset;
		View.SetBrakeLightOn(m_engine.IsBrakeLightOn);
	}

	/// <summary>
	/// Overtaking: takes the place of the car ahead once it has travelled further.
	/// </summary>
	public void LateUpdate()
	{
		BaseCar next = RRApplication.Instance.Game.GetNextCar(RacePosition);
		if (next != null && CurrentTravelled > next.CurrentTravelled)
		{
			RRApplication.Instance.Game.SwitchCarPosition(this, next);
		}
	}

	protected virtual void HandleLapChange(int p_newLap)
	{
		// The lap after the last one is timed by the race end (LapTimes.StopTimer).
		if (p_newLap <= RRApplication.Instance.Game.TotalLaps)
		{
			LapTimes.LapTimer();
		}
		OnLapChange.SafeCall(p_newLap);
	}

	protected virtual void OnTireChanged(bool p_insideCurb, bool p_insideDirt)
	{
		m_engine.ReverseEngine.IsAccelerating = p_insideDirt;
	}

	protected float GetCurrentTurningStrength()
	{
		return m_propertyManager.GetTurningStrength(m_engine);
	}

	protected virtual float GetCurrentCurveLateralForce()
	{
		return 0f;
	}

	public virtual float GetCarWidth()
	{
		return View.Width;
	}

	public virtual float GetTrackSlopeAngle()
	{
		return m_curvePosition.GetCurrentSlope();
	}
	#endregion

	#region Nitro and lateral movement
	public virtual void DoNitro()
	{
		if (IsNitroOn)
		{
			return;
		}

		if (m_propertyManager.RemainingNitroUses > 0)
		{
			m_propertyManager.RemainingNitroUses--;
			m_nitroTimer = m_lastNitroDuration = m_propertyManager.GetNitroDuration();
			IsNitroOn = true;
			OnNitro.SafeCall(m_propertyManager.RemainingNitroUses);
		}
		else
		{
			View.PlayNitroSmoke();
			OnNitroFail.SafeCall();
		}
	}

	/// <summary>
	/// p_forceSign gives the direction of the push; 0 pushes the car towards the middle of the road.
	/// </summary>
	public virtual void ApplyLateralImpact(float p_force, float p_forceSign = 0f)
	{
		float sign = p_forceSign != 0f ? Mathf.Sign(p_forceSign) : -Mathf.Sign(LateralOffset);
		m_lateralController.ApplyForce(p_force * sign);
		View.ApplyLateralImpact(p_force, sign);
	}

	public virtual void ForceLateralOffset(float p_offset)
	{
		m_lateralController.SetCurrentOffset(p_offset);
	}

	protected void RegainControl()
	{
		m_lostControl = false;
	}
	#endregion

	#region Collisions
	/// <summary>
	/// The view reports that the car started touching another collider.
	/// </summary>
	public virtual void Collided(Collider p_other)
	{
		Collidable collidable = p_other.GetComponent<Collidable>();
		if (collidable == null)
		{
			return;
		}

		collidable.Collided();
		TreatCollision(collidable);
	}

	/// <summary>
	/// The view reports that the car is still touching the collider.
	/// </summary>
	public void CollisionStay(Collider p_other)
	{
		Collidable collidable = p_other.GetComponent<Collidable>();
		if (collidable != null)
		{
			TreatCollisionStay(collidable);
		}
	}

	/// <summary>
	/// The view reports that the car stopped touching the collider.
	/// </summary>
	public void CollisionExit(Collider p_other)
	{
		Collidable collidable = p_other.GetComponent<Collidable>();
		if (collidable != null && m_collisionMap.ContainsKey(collidable))
		{
			TreatCollisionExit(collidable);
		}
	}

	/// <summary>
	/// A car that did not touch this one lengthwise in the last frame hit it front to back;
	/// otherwise the two scraped side by side.
	/// </summary>
	protected virtual void TreatCollision(Collidable p_collidable)
	{
		CarCollidable other = p_collidable as CarCollidable;
		if (other == null)
		{
			return;
		}

		Bounds mine = View.LastFrameBounds;
		Bounds theirs = other.View.LastFrameBounds;
		bool wereSideBySide = Mathf.Abs(mine.center.z - theirs.center.z) < mine.extents.z + theirs.extents.z;

		if (!wereSideBySide)
		{
			float speedDiff = Mathf.Abs(CurrentSpeedKPH - other.GetCurrentSpeedInKPH());
			if (theirs.center.z > mine.center.z)
			{
				DoFrontCollision(other, speedDiff);
			}
			else
			{
				other.View.Controller.DoFrontCollision(View.ModelCollidable, speedDiff);
			}
			m_collisionMap[p_collidable] = FRONT_COLLISION;
		}
		else
		{
			DoLateralCollision(other, View.Bounds.center.x < other.View.Bounds.center.x ? -1f : 1f);
			m_collisionMap[p_collidable] = LATERAL_COLLISION;
		}
		other.View.Controller.m_hitByOthers++;
	}

	/// <summary>
	/// While inside another car, speed bleeds away by CollisionDebuffFactor per second.
	/// </summary>
	protected virtual void TreatCollisionStay(Collidable p_collidable)
	{
		if (p_collidable is CarCollidable)
		{
			float keep = MathF.Pow(1f / RRApplication.Instance.Configuration.CollisionDebuffFactor, TimeManager.deltaTime);
			m_engine.ApplySpeedBoost(-m_engine.CurrentSpeed * (1f - keep));
		}
	}

	protected virtual void TreatCollisionExit(Collidable p_collidable)
	{
		m_collisionMap.Remove(p_collidable);

		CarCollidable other = p_collidable as CarCollidable;
		if (other != null && other.View.Controller.m_hitByOthers > 0)
		{
			other.View.Controller.m_hitByOthers--;
		}
	}

	/// <summary>
	/// This car ran into the back of p_other: it drops below the other car's speed (dampened by the
	/// speed difference) and the other car is pushed forward.
	/// </summary>
	protected virtual void DoFrontCollision(CarCollidable p_other, float p_speedDiff)
	{
		float speed = p_other.GetCurrentSpeedInKPH() - p_speedDiff * m_propertyManager.GetMultiplierOnCollisionFromTheBack();
		m_engine.BreakNitro();
		m_engine.OverrideSpeedKPH(Mathf.Max(0f, speed * (1f - p_other.SpeedLoss)));

		CarCollidable mine = View.ModelCollidable;
		p_other.View.Controller.CarEngine.ApplySpeedBoostKPH(mine.SpeedBoost + p_speedDiff * (mine.SpeedDifferenceFactor - 1f));

		View.AnimController.OverridePlay(ECarAnimation.CollisionFront);
		p_other.View.AnimController.OverridePlay(ECarAnimation.CollisionBack);
		SpawnCollisionParticle(RRApplication.Instance.Resources.Particles.FrontalCollisionParticle);
	}

	/// <summary>
	/// The two cars scraped: each is pushed away from the other (p_forceSign is this car's side,
	/// the views play the hit) and this car loses some speed.
	/// </summary>
	public virtual void DoLateralCollision(CarCollidable p_other, float p_forceSign)
	{
		m_engine.ApplySpeedBoost(-m_engine.CurrentSpeed * p_other.LateralSpeedLoss);
		ApplyLateralImpact(p_other.LateralForce, p_forceSign);
		p_other.View.Controller.ApplyLateralImpact(View.ModelCollidable.LateralForce, -p_forceSign);
		SpawnCollisionParticle(RRApplication.Instance.Resources.Particles.LateralCollisionParticle);
	}

	private void SpawnCollisionParticle(GameObject p_prefab)
	{
		if (p_prefab == null)
		{
			return;
		}

		ObjectPool pool = RRApplication.Instance.PropPool;
		GameObject particle = pool.Spawn(p_prefab, View.CarTransform, Vector3.zero);
		pool.Recycle(particle, COLLISION_PARTICLE_LIFETIME);
	}
	#endregion
}
