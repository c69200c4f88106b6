/*
 * Holds one car's tuning values as a ScriptableObject asset with no logic of its own. Runtime
 * changes to its public fields affect every reference to the same asset.
 */
using UnityEngine;

public class CarData : ScriptableObject
{
	[Space(10f)]
	public float MaxSpeedInKPH = 500f;

	public float ZeroToMaxSpeedInSeconds = 6f;

	public float MaxFuel = 100f;

	[Tooltip("Factor to which the acceleration will be multiplied when the car is steering.")]
	public float SteeringAccelFactor = 0.9f;

	[Tooltip("Factor to which the acceleration will be multiplied when the car is drifting.")]
	public float DriftingAccelFactor;

	[Tooltip("The car will brake using LesserBrakingForce when below this threshold, or BrakingForce otherwise.")]
	public float BrakingSpeedThreshold = 180f;

	[Tooltip("In km/h/s (see BrakingSpeedThreshold)")]
	public float BrakingForce = 150f;

	[Tooltip("In km/h/s (see BrakingSpeedThreshold)")]
	public float LesserBrakingForce = 30f;

	[Space(10f)]
	public AnimationCurve GearCurve;

	[Space(10f)]
	public AnimationCurve RPMCurve;

	[Tooltip("Speed up to which the TurningCurve has effect")]
	public float SpeedThreshold = 100f;

	[Tooltip("How much the car moves sideways when turning")]
	public float TurningStrength = 12f;

	[Space(10f)]
	public float RelativeCurveForce = 76f;

	public float BoostMultiplierOnCollisionFromTheBack = 0.2f;

	[Space(10f)]
	public AnimationCurve TurningCurve;

	/// <summary>
	/// These three fields stay serialized but are hidden from the Inspector, so they are only set
	/// by code or serialized data.
	/// </summary>
	[HideInInspector]
	public string GroupName;

	[HideInInspector]
	public int CarId;

	[HideInInspector]
	public Color GroupColor;
}
