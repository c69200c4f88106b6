/*
 * Drives one rival along the spline: it sits beside the rival's CurvePosition, runs the rival car
 * each frame once the rival is set up, and lets it overtake once the race has started.
 */
using UnityEngine;

public class EnemyCarSplineController : MonoBehaviour
{
	private bool m_running;

	public EnemyCar Car { get; private set; }

	public CurvePosition Evaluator
	{
		get { return Car.Evaluator; }
	}

	internal void Setup(EnemyCar p_car)
	{
		Car = p_car;
	}

	internal void Begin()
	{
		m_running = true;
	}

	private void Update()
	{
		if (m_running)
		{
			Car.Update();
		}
	}

	private void LateUpdate()
	{
		if (m_running && RRApplication.Instance.Game.HasGameStarted)
		{
			Car.LateUpdate();
		}
	}
}
