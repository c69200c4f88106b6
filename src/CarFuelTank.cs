/*
 * The player car's fuel: it drains at the configured rate per second while the engine accelerates
 * (faster with the nitro on) and by fixed amounts on collisions; a pickup fills it up again.
 * OnOutOfFuel fires once each time the tank runs dry.
 */
using System;
using UnityEngine;

public class CarFuelTank
{
	private float m_maxFuel;
	private float m_fuel;
	private bool m_empty;
	private CarEngine m_engine;

	public Action OnOutOfFuel;

	public CarFuelTank(float p_maxFuel)
	{
		m_maxFuel = p_maxFuel;
		m_fuel = p_maxFuel;
	}

	public float FuelLevelNormalized
	{
		get { return m_maxFuel > 0f ? m_fuel / m_maxFuel : 0f; }
	}

	private GlobalConfiguration Configuration
	{
		get { return RRApplication.Instance.Configuration; }
	}

	public void SetEngine(CarEngine p_engine)
	{
		m_engine = p_engine;
	}

	public void UpdateFuel()
	{
		if (m_engine == null || !m_engine.IsAccelerating)
		{
			return;
		}

		float rate = Configuration.FuelDepletionRate;
		if (m_engine.IsNitroOn)
		{
			rate *= Configuration.FuelNitroDepletionFactor;
		}
		Consume(rate * TimeManager.deltaTime);
	}

	public void RegainFuel()
	{
		m_fuel = m_maxFuel;
		m_empty = false;
	}

	public void TutorialLowFuel()
	{
		m_fuel = Mathf.Min(m_fuel, m_maxFuel * Configuration.FuelLowThreshold);
	}

	public void LosePropCollisionFuel()
	{
		Consume(Configuration.PropCollisionFuelLoss);
	}

	public void LoseCarCollisionFuel()
	{
		Consume(Configuration.CarCollisionFuelLoss);
	}

	private void Consume(float p_amount)
	{
		m_fuel = Mathf.Max(0f, m_fuel - p_amount);
		if (m_fuel <= 0f && !m_empty)
		{
			m_empty = true;
			OnOutOfFuel.SafeCall();
		}
	}
}
