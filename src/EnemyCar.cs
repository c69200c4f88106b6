/*
 * A rival car. Once the race starts it accelerates towards its top speed, scaled by rubber banding
 * and cut in curves and while changing lane; its driver (on the view) picks the lateral offset it
 * steers to and may hold it behind a slower car. The driver and the rival's collider wake up after
 * a random delay in the configured window. On straights, behind the player, it may use nitro.
 */
using UnityEngine;

public class EnemyCar : BaseCar
{
	private const float TURNING_THRESHOLD = 0.05f;
	private const float NITRO_CHANCE_PER_SECOND = 0.1f;

	private SplineEnemyInfo m_info;
	private float m_activationTime;

	public EnemyCar(CurvePosition p_evaluator, SplineEnemyInfo p_info) : base(p_evaluator)
	{
		m_info = p_info;
	}

	public EnemyDriverData DriverData
	{
		get { return m_info.DriverData; }
	}

	public EnemyCarTrackView EnemyView
	{
		get { return View as EnemyCarTrackView; }
	}

	public float MaxSpeedKPH
	{
		get { return m_propertyManager.GetCarMaxSpeedKPH(); }
	}

	public float DesiredOffset
	{
		get { return EnemyView.Driver.DesiredOffset; }
	}

	public bool IsTurning
	{
		get { return Mathf.Abs(DesiredOffset - LateralOffset) > TURNING_THRESHOLD; }
	}

	public bool IsDriverActive
	{
		get { return IsActive && TimeManager.time >= m_activationTime; }
	}

	public void SetNitroData(NitroEngineData p_data)
	{
		if (p_data != null)
		{
			m_propertyManager.NitroData = p_data;
		}
	}

	public override void InitializeEngine()
	{
		base.InitializeEngine();
		m_engine.UpdateNitroData();
	}

	protected override void OnActivation()
	{
		base.OnActivation();

		m_engine.UpdateSlopeData();
		m_engine.UpdateDriftingData(m_propertyManager.DriftFrictionData);
		m_engine.SetLesserBrakingValues(m_propertyManager.GetBrakingSpeedThreshold(), m_propertyManager.GetLesserBrakingForce());

		Vector2 delay = RRApplication.Instance.Configuration.EnemyActivationDelay;
		m_activationTime = TimeManager.time + Random.Range(delay.x, delay.y);
	}

	public void CollidedWithPlayer()
	{
		EnemyView.Driver.OnCollidedWithPlayer(this);
	}

	public override void Update()
	{
		if (IsActive)
		{
			Drive();
		}
		else
		{
			m_engine.IsAccelerating = false;
		}

		base.Update();
	}

	private void Drive()
	{
		EnemyView.Driver.Update(this);

		if (IsDriverActive)
		{
			View.ModelCollidable.SetColliderState(true);
		}

		bool inCurve = Mathf.Abs(m_curvePosition.GetCurrentCurvatureHorizontal()) > m_curveTolerance;
		float targetKPH = MaxSpeedKPH * RRApplication.Instance.RubberBanding.GetSpeedFactor(this);
		if (inCurve || IsTurning)
		{
			targetKPH *= RRApplication.Instance.Configuration.EnemyTurningSpeedFactor;
		}
		targetKPH = Mathf.Min(targetKPH, EnemyView.Driver.SpeedLimitKPH);
		m_engine.IsAccelerating = CurrentSpeedKPH < targetKPH;

		float offset = Mathf.MoveTowards(LateralOffset, DesiredOffset, GetCurrentTurningStrength() * TimeManager.deltaTime);
		m_lateralController.IncrementOffset(offset - LateralOffset);
		View.SetTurningDirection(DesiredOffset - LateralOffset);

		PlayerCar player = RRApplication.Instance.Game.PlayerCar;
		if (IsDriverActive && !IsNitroOn && !inCurve && CurrentTravelled < player.CurrentTravelled && Random.value < NITRO_CHANCE_PER_SECOND * TimeManager.deltaTime)
		{
			DoNitro();
		}
	}
}
