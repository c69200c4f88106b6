/*
 * Bakes the spline object into a BakedCurve: its active descendants, ordered by name, are the
 * control points of a closed Catmull-Rom curve, sampled at a fixed number of points per segment.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaxCurveBaker : MonoBehaviour, ICurveBaker
{
	[SerializeField]
	private int m_samplesPerSegment = 16;

	private List<Vector3> m_bakedPoints = new List<Vector3>();

	public BakedCurve Bake(Transform p_curveParent)
	{
		List<Transform> controls = new List<Transform>(p_curveParent.GetComponentsInChildren<Transform>());
		controls.Remove(p_curveParent);
		controls.Sort((Transform a, Transform b) => a.name.CompareTo(b.name));

		m_bakedPoints = new List<Vector3>();
		int count = controls.Count;
		for (int i = 0; i < count; i++)
		{
			Vector3 p0 = controls[(i - 1 + count) % count].position;
			Vector3 p1 = controls[i].position;
			Vector3 p2 = controls[(i + 1) % count].position;
			Vector3 p3 = controls[(i + 2) % count].position;
			for (int s = 0; s < m_samplesPerSegment; s++)
			{
				m_bakedPoints.Add(CatmullRom(p0, p1, p2, p3, (float)s / m_samplesPerSegment));
			}
		}

		return new BakedCurve(m_bakedPoints);
	}

	public List<Vector3> GetBakedPoints()
	{
		return m_bakedPoints;
	}

	private static Vector3 CatmullRom(Vector3 p_p0, Vector3 p_p1, Vector3 p_p2, Vector3 p_p3, float p_t)
	{
		float t2 = p_t * p_t;
		float t3 = t2 * p_t;
		return 0.5f * ((2f * p_p1) + (-p_p0 + p_p2) * p_t + (2f * p_p0 - 5f * p_p1 + 4f * p_p2 - p_p3) * t2 + (-p_p0 + 3f * p_p1 - 3f * p_p2 + p_p3) * t3);
	}
}
