/*
 * Simulated gears for the engine sound and rev counter: the car's normalized speed is split into
 * NUMBER_OF_GEARS equal bands; how far the car is through its current band, read through the RPM
 * curve, gives the revs. Off the throttle the revs settle lower. NormalizedRPM runs from 0 to 1.
 */
using UnityEngine;

public class GearBox
{
	private const int NUMBER_OF_GEARS = 5;
	private const float IDLE_RPM = 0.15f;
	private const float OFF_THROTTLE_FACTOR = 0.7f;
	private const float RPM_CHANGE_PER_SECOND = 4f;

	private AnimationCurve m_rpmCurve;
	private PlayerCar m_car;

	public GearBox(AnimationCurve p_rpmCurve, PlayerCar p_car)
	{
		m_rpmCurve = p_rpmCurve;
		m_car = p_car;
		NormalizedRPM = IDLE_RPM;
	}

	public int CurrentGear { get; private set; }

	public float NormalizedRPM { get; private set; }

	public void Update()
	{
		float speed = Mathf.Clamp01(m_car.NormalizedSpeed);
		float bands = speed * NUMBER_OF_GEARS;
		CurrentGear = Mathf.Min(Mathf.FloorToInt(bands), NUMBER_OF_GEARS - 1);
		float inGear = Mathf.Clamp01(bands - CurrentGear);

		bool hasCurve = m_rpmCurve != null && m_rpmCurve.keys != null && m_rpmCurve.keys.Length > 0;
		float target = Mathf.Lerp(IDLE_RPM, 1f, hasCurve ? m_rpmCurve.Evaluate(inGear) : inGear);
		if (!m_car.IsAccelerating)
		{
			target = Mathf.Max(IDLE_RPM, target * OFF_THROTTLE_FACTOR);
		}

		NormalizedRPM = Mathf.MoveTowards(NormalizedRPM, target, RPM_CHANGE_PER_SECOND * TimeManager.deltaTime);
	}
}
