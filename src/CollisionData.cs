/*
 * Collision tuning asset for one kind of car (player or rival): what hitting it does to the other
 * car's speed and lateral position.
 */
using UnityEngine;

public class CollisionData : ScriptableObject
{
	[Tooltip("Speed change (km/h) given to the car in front when this car rams it.")]
	public float SpeedBoost = 20f;

	[Tooltip("Lateral impulse given to a car that scrapes this one.")]
	public float LateralForce = 12f;

	[Range(0f, 1f), Tooltip("Fraction of speed lost by a car that runs into this one from behind.")]
	public float SpeedLoss = 0.1f;

	[Range(0f, 1f), Tooltip("Fraction of speed lost by a car that scrapes this one.")]
	public float LateralSpeedLoss = 0.05f;

	[Tooltip("Extra share of the speed difference passed on to the car in front (0.25 gives 1.25).")]
	public float SpeedDifferenceFactor = 0.25f;
}
