/*
 * A rival's driving decisions. It waits until the rival is let loose, then keeps its line; when a
 * car is close ahead on that line it hovers behind it at that car's pace (times the driver's
 * FactorWhenHovering) and after a while moves one lane over to a free side to overtake. After a
 * scrape with the player it holds its line for a moment.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyDriver
{
	public enum EDriverState
	{
		Waiting,
		Cruising,
		Hovering,
		ChangingLane,
		Recovering
	}

	private const float LANE_WIDTH = 2f * TrackManager.OFFSET_PER_LANE;
	private const float ARRIVED_DISTANCE = 0.05f;
	private const float RECOVERY_TIME = 1f;

	private float m_timer;
	private List<BaseCar> m_cars = new List<BaseCar>();

	public EnemyDriver()
	{
		CurrentState = EDriverState.Waiting;
		SpeedLimitKPH = float.MaxValue;
	}

	public EDriverState CurrentState { get; private set; }

	public float DesiredOffset { get; private set; }

	/// <summary>
	/// The speed the rival may not exceed right now (no limit when not hovering).
	/// </summary>
	public float SpeedLimitKPH { get; private set; }

	public void Update(EnemyCar p_car)
	{
		SpeedLimitKPH = float.MaxValue;
		m_timer += TimeManager.deltaTime;

		switch (CurrentState)
		{
			case EDriverState.Waiting:
				DesiredOffset = p_car.LateralOffset;
				if (p_car.IsDriverActive)
				{
					CurrentState = EDriverState.Cruising;
				}
				break;

			case EDriverState.Cruising:
				if (FindCarAhead(p_car, DesiredOffset) != null)
				{
					ChangeState(EDriverState.Hovering);
				}
				break;

			case EDriverState.Hovering:
				BaseCar ahead = FindCarAhead(p_car, DesiredOffset);
				if (ahead == null)
				{
					ChangeState(EDriverState.Cruising);
					break;
				}
				SpeedLimitKPH = ahead.CurrentSpeedKPH * p_car.DriverData.FactorWhenHovering;
				if (m_timer >= p_car.DriverData.TimeBeforeOvertake && PickFreeLane(p_car))
				{
					ChangeState(EDriverState.ChangingLane);
				}
				break;

			case EDriverState.ChangingLane:
				if (Mathf.Abs(p_car.LateralOffset - DesiredOffset) <= ARRIVED_DISTANCE)
				{
					ChangeState(EDriverState.Cruising);
				}
				break;

			case EDriverState.Recovering:
				if (m_timer >= RECOVERY_TIME)
				{
					ChangeState(EDriverState.Cruising);
				}
				break;
		}
	}

	public void OnCollidedWithPlayer(EnemyCar p_car)
	{
		if (CurrentState != EDriverState.Waiting)
		{
			DesiredOffset = p_car.LateralOffset;
			ChangeState(EDriverState.Recovering);
		}
	}

	private void ChangeState(EDriverState p_state)
	{
		CurrentState = p_state;
		m_timer = 0f;
	}

	private List<BaseCar> GetCars()
	{
		m_cars.Clear();
		m_cars.AddRange(RRApplication.Instance.EnemyCars.EnemyCars);
		m_cars.Add(RRApplication.Instance.Game.PlayerCar);
		return m_cars;
	}

	private static float DistanceAhead(BaseCar p_car, BaseCar p_other)
	{
		return (p_other.CurrentTravelled - p_car.CurrentTravelled) * RRApplication.Instance.Spline.LastBakedCurve.CalculateLinearLength();
	}

	private BaseCar FindCarAhead(EnemyCar p_car, float p_offset)
	{
		BaseCar nearest = null;
		float nearestDistance = p_car.DriverData.HoverDistance + p_car.View.Length;
		List<BaseCar> cars = GetCars();
		for (int i = 0; i < cars.Count; i++)
		{
			if (cars[i] == p_car)
			{
				continue;
			}
			float distance = DistanceAhead(p_car, cars[i]);
			if (distance > 0f && distance < nearestDistance && Mathf.Abs(cars[i].LateralOffset - p_offset) < p_car.GetCarWidth())
			{
				nearest = cars[i];
				nearestDistance = distance;
			}
		}
		return nearest;
	}

	private bool IsLaneFree(EnemyCar p_car, float p_offset)
	{
		float reach = p_car.DriverData.HoverDistance + p_car.View.Length;
		List<BaseCar> cars = GetCars();
		for (int i = 0; i < cars.Count; i++)
		{
			if (cars[i] != p_car && Mathf.Abs(DistanceAhead(p_car, cars[i])) < reach && Mathf.Abs(cars[i].LateralOffset - p_offset) < p_car.GetCarWidth())
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Moves DesiredOffset one lane over to a free side, the side nearer the middle first.
	/// </summary>
	private bool PickFreeLane(EnemyCar p_car)
	{
		float limit = RRApplication.Instance.Track.GetCurbBounds().x - 0.5f * p_car.GetCarWidth();
		float towardsMiddle = DesiredOffset > 0f ? -1f : 1f;
		float[] candidates = { DesiredOffset + towardsMiddle * LANE_WIDTH, DesiredOffset - towardsMiddle * LANE_WIDTH };
		for (int i = 0; i < candidates.Length; i++)
		{
			if (Mathf.Abs(candidates[i]) <= limit && IsLaneFree(p_car, candidates[i]))
			{
				DesiredOffset = candidates[i];
				return true;
			}
		}
		return false;
	}
}
