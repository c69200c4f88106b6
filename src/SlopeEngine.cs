/*
 * The effect of the road's slope on a car engine: a signed speed term, positive downhill and
 * negative uphill, that grows along the acceleration curve up to the downhill/uphill limit over
 * timeUntilMaxSpeed (scaled by how steep the road is, full at FULL_EFFECT_SLOPE degrees) and fades
 * at the brake force on flat road. It scales with the owner's normalized speed, so it never moves
 * a car that stands still.
 */
using UnityEngine;

public class SlopeEngine : Engine
{
	private const float FULL_EFFECT_SLOPE = 10f;
	private const float FLAT_SLOPE = 0.5f;

	private float m_maxSpeedUphill;
	private float m_maxSpeedDownhill;
	private float m_timeUntilMaxSpeed;
	private AnimationCurve m_curve;
	private float m_timer;
	private float m_direction;

	public SlopeEngine(CarEngine p_owner, float p_maxSpeedUphillKPH, float p_maxSpeedDownhillKPH, float p_timeUntilMaxSpeed, AnimationCurve p_curve, float p_brakeForce) : base()
	{
		Owner = p_owner;
		SetupSlope(p_maxSpeedUphillKPH, p_maxSpeedDownhillKPH, p_timeUntilMaxSpeed, p_curve, p_brakeForce);
	}

	public CarEngine Owner { get; private set; }

	public override float CurrentSpeed
	{
		get { return m_currentSpeed * Mathf.Clamp01(Owner.NormalizedSpeed); }
	}

	public void SetupSlope(float p_maxSpeedUphillKPH, float p_maxSpeedDownhillKPH, float p_timeUntilMaxSpeed, AnimationCurve p_accelerationCurve, float p_brakeForce)
	{
		m_maxSpeedUphill = p_maxSpeedUphillKPH * KPH_TO_UNITS_PER_SECOND;
		m_maxSpeedDownhill = p_maxSpeedDownhillKPH * KPH_TO_UNITS_PER_SECOND;
		m_timeUntilMaxSpeed = Mathf.Max(p_timeUntilMaxSpeed, 0.01f);
		m_curve = p_accelerationCurve;
		m_brakingForce = p_brakeForce * KPH_TO_UNITS_PER_SECOND;
	}

	public override void UpdateEngine()
	{
		float slope = Owner.Controller != null ? Owner.Controller.GetTrackSlopeAngle() : 0f;
		float direction = Mathf.Abs(slope) < FLAT_SLOPE ? 0f : -Mathf.Sign(slope);

		if (direction == 0f || direction != m_direction)
		{
			m_timer = 0f;
		}
		m_direction = direction;

		if (direction == 0f)
		{
			m_currentSpeed = Mathf.MoveTowards(m_currentSpeed, 0f, BrakingForce * TimeManager.deltaTime);
			return;
		}

		m_timer = Mathf.Min(m_timer + TimeManager.deltaTime, m_timeUntilMaxSpeed);
		float limit = direction > 0f ? m_maxSpeedDownhill : m_maxSpeedUphill;
		float steepness = Mathf.Clamp01(Mathf.Abs(slope) / FULL_EFFECT_SLOPE);
		float target = direction * limit * steepness * m_curve.Evaluate(m_timer / m_timeUntilMaxSpeed);
		m_currentSpeed = target;
	}
}
