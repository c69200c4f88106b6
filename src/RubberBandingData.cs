/*
 * Per-race rubber banding: how strongly rivals ahead of the player slow down and rivals behind
 * speed up, reaching the full factor at the given distance (a fraction of a lap).
 */
using System;

[Serializable]
public class RubberBandingData
{
	public float DistanceForMaxEffect = 0.25f;

	public float SpeedFactorWhenAhead = 0.9f;

	public float SpeedFactorWhenBehind = 1.1f;
}
