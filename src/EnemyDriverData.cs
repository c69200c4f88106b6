/*
 * Driving style of one rival: how close it follows the car in front before it slows to that
 * car's pace (scaled by FactorWhenHovering), and how long it waits there before changing lane.
 */
using System;

[Serializable]
public class EnemyDriverData
{
	public float FactorWhenHovering = 0.97f;

	public float HoverDistance = 6f;

	public float TimeBeforeOvertake = 1f;
}
