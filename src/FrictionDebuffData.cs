/*
 * Friction tuning asset (terrain off the road, drifting): the speed it takes away at most, how
 * long it takes to bite along its curve, and how fast it lets go.
 */
using UnityEngine;

public class FrictionDebuffData : ScriptableObject
{
	public float MaxSpeedDebuffInKPH = 150f;

	public float ZeroToMaxDebuffInSeconds = 1f;

	public AnimationCurve AccelerationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

	[Tooltip("In km/h/s: how fast the debuff fades once the friction stops.")]
	public float StabilizationSpeed = 100f;
}
