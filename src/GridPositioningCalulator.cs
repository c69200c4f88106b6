/*
 * Places cars on the starting grid. Slot 1 is the front; each slot stands SLOT_SPACING curve units
 * behind the one before it, and slots alternate between the two lanes either side of the middle.
 * Spline positions are fractions of a lap relative to the start line (behind it is negative).
 */
using UnityEngine;

public class GridPositioningCalulator
{
	private const float FIRST_SLOT_DISTANCE = 2f;
	private const float SLOT_SPACING = 4f;

	private float m_lapLength;

	public void Initialize()
	{
		m_lapLength = RRApplication.Instance.Spline.LastBakedCurve.CalculateLinearLength();
	}

	/// <summary>
	/// p_gridPosition is 1-based and may be fractional; p_offset is added to the result.
	/// </summary>
	public float GetSplinePercentageForPosition(float p_gridPosition, float p_offset)
	{
		float distance = FIRST_SLOT_DISTANCE + (p_gridPosition - 1f) * SLOT_SPACING;
		return -distance / m_lapLength + p_offset;
	}

	public float GetCentralLateralOffset(int p_gridPosition)
	{
		return (p_gridPosition % 2 == 1 ? -1f : 1f) * TrackManager.OFFSET_PER_LANE;
	}
}
