/*
 * Nitro tuning asset: how much speed a boost adds, the top speed allowed while boosting, how fast
 * the boost builds along its curve and bleeds off afterwards, how long one boost lasts and how
 * many boosts a race starts with.
 */
using UnityEngine;

public class NitroEngineData : ScriptableObject
{
	public AnimationCurve AccelerationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

	[Tooltip("Speed added on top of the car's own while the nitro is on.")]
	public float MaxSpeedBuffInKPH = 100f;

	[Tooltip("Highest speed the car may reach while a boost is on.")]
	public float MaxSpeedWhileUsingBoost = 600f;

	[Tooltip("Seconds one boost lasts.")]
	public float NitroDuration = 3f;

	public int NumberOfUses = 3;

	[Tooltip("Speed (km/h per second) at which the boost bleeds off once the nitro is over.")]
	public float StabilizationSpeed = 50f;

	[Tooltip("Seconds for the boost to reach MaxSpeedBuffInKPH.")]
	public float ZeroToMaxBuffInSeconds = 1f;
}
