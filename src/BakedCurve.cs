/*
 * A closed curve sampled into a polyline. Percentages are fractions of its length (0 and 1 are the
 * first control point), so equal steps in percent are equal distances. Slope is the angle of the
 * road above the horizontal in degrees (uphill positive); curvature is the heading change over one
 * curve unit ahead, in degrees, positive when the road turns right.
 */
using System.Collections.Generic;
using UnityEngine;

public class BakedCurve
{
	private const float CURVATURE_SAMPLE_DISTANCE = 1f;

	private readonly List<Vector3> m_points;
	private readonly float[] m_distances;
	private readonly float m_length;

	/// <summary>
	/// p_points is the closed polyline; the segment from the last point back to the first closes it.
	/// </summary>
	public BakedCurve(List<Vector3> p_points)
	{
		m_points = new List<Vector3>(p_points);
		m_distances = new float[m_points.Count + 1];
		for (int i = 0; i < m_points.Count; i++)
		{
			m_distances[i + 1] = m_distances[i] + Vector3.Distance(m_points[i], m_points[(i + 1) % m_points.Count]);
		}
		m_length = m_distances[m_points.Count];
	}

	public List<Vector3> Points
	{
		get { return m_points; }
	}

	public float CalculateLinearLength()
	{
		return m_length;
	}

	public Vector3 GetPositionAt(float p_percent)
	{
		int index;
		float t = Locate(p_percent, out index);
		return Vector3.Lerp(m_points[index], m_points[(index + 1) % m_points.Count], t);
	}

	public Vector3 GetTangentAt(float p_percent)
	{
		int index;
		Locate(p_percent, out index);
		return (m_points[(index + 1) % m_points.Count] - m_points[index]).normalized;
	}

	public float GetSlopeAt(float p_percent)
	{
		Vector3 tangent = GetTangentAt(p_percent);
		return System.MathF.Asin(Mathf.Clamp(tangent.y, -1f, 1f)) * Mathf.Rad2Deg;
	}

	public float GetCurvatureAt(float p_percent)
	{
		float step = m_length > 0f ? CURVATURE_SAMPLE_DISTANCE / m_length : 0f;
		Vector3 before = GetTangentAt(p_percent - step * 0.5f);
		Vector3 after = GetTangentAt(p_percent + step * 0.5f);
		before.y = 0f;
		after.y = 0f;
		before = before.normalized;
		after = after.normalized;
		float angle = System.MathF.Acos(Mathf.Clamp(Vector3.Dot(before, after), -1f, 1f)) * Mathf.Rad2Deg;
		return Vector3.Cross(before, after).y < 0f ? -angle : angle;
	}

	/// <summary>
	/// Finds the segment holding the percent and returns how far along it the percent lies.
	/// </summary>
	private float Locate(float p_percent, out int p_index)
	{
		float distance = PercentageUtils.NormalizeRatio(p_percent) * m_length;
		int low = 0;
		int high = m_points.Count - 1;
		while (low < high)
		{
			int middle = (low + high + 1) / 2;
			if (m_distances[middle] <= distance)
			{
				low = middle;
			}
			else
			{
				high = middle - 1;
			}
		}
		p_index = low;
		float segment = m_distances[low + 1] - m_distances[low];
		return segment > 0f ? (distance - m_distances[low]) / segment : 0f;
	}
}
