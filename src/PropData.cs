/*
 * One prop placed along the spline: the prefab, where it stands on the spline and across the road,
 * where on the visible track it first shows, and the laps it shows on when its visibility is
 * limited to some laps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PropData
{
	public GameObject Prefab;

	public bool ShouldSpawn = true;

	public float SplinePercentage;

	public float TrackPercentage = 1f;

	[Tooltip("Offset from the middle of the road, in the same units as a car's lateral offset.")]
	public float LateralOffset;

	public bool CustomLapVisibility;

	[Tooltip("Laps (1 = first) on which the prop shows when CustomLapVisibility is on.")]
	public List<int> VisibleLaps;

	/// <summary>
	/// p_travelled is the player's travelled amount (laps) when it reaches the prop.
	/// </summary>
	public bool IsCustomVisible(float p_travelled)
	{
		return VisibleLaps != null && VisibleLaps.Contains(Mathf.FloorToInt(p_travelled) + 1);
	}
}
