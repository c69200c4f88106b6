/*
 * Feeds the HUD rev counter: the player car's revs (0 to 1), smoothed so the LEDs do not flicker.
 * Reads 0 until the car has a gear box.
 */
using UnityEngine;

public class RPMHelper
{
	private const float SMOOTHING_PER_SECOND = 12f;

	private PlayerCar m_car;
	private float m_rpm;

	public RPMHelper(PlayerCar p_car)
	{
		m_car = p_car;
	}

	public float GetRPM()
	{
		float target = m_car.GearBox != null ? m_car.NormalizedRPM : 0f;
		m_rpm = Mathf.Lerp(m_rpm, target, SMOOTHING_PER_SECOND * TimeManager.deltaTime);
		return Mathf.Clamp01(m_rpm);
	}
}
