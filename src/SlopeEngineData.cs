/*
 * Slope tuning asset: the speed a downhill adds and an uphill takes away at most, how long it takes
 * to get there along the curve, and how fast the term fades on flat road.
 */
using UnityEngine;

public class SlopeEngineData : ScriptableObject
{
	public float MaxSpeedUphillKPH = 50f;

	public float MaxSpeedDownhillKPH = 50f;

	public float TimeUntilMaxSpeed = 3f;

	public AnimationCurve AccelerationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

	[Tooltip("In km/h/s: how fast the slope term fades when the road levels out.")]
	public float BrakeForce = 500f;
}
