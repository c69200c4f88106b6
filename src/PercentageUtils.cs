/*
 * Helpers for percentages along a closed curve.
 */
using UnityEngine;

public static class PercentageUtils
{
	/// <summary>
	/// Wraps any value into [0, 1): 1.25 gives 0.25, -0.1 gives 0.9.
	/// </summary>
	public static float NormalizeRatio(float p_ratio)
	{
		float ratio = p_ratio - Mathf.Floor(p_ratio);
		return ratio >= 1f ? 0f : ratio;
	}
}
