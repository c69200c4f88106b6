/*
 * The race minimap: a marker for every car's spline follower, placed each frame on the race's
 * minimap outline (its points, 0 to 1, taken as a closed loop measured by length), turned and
 * scaled as the level says. The player's follower carries the track sampler and runs behind its
 * car by the track's player offset, which is added back.
 */
using System.Collections.Generic;
using UnityEngine;

public class MinimapController : MonoBehaviour
{
	private class Marker
	{
		public CurvePosition Evaluator;
		public Transform Transform;
		public bool IsPlayer;
	}

	private List<Marker> m_markers = new List<Marker>();
	private Transform m_root;

	private Transform Root
	{
		get
		{
			if (m_root == null)
			{
				Transform view = RRApplication.Instance.UI.IngameUITransform.Find(UIManager.ViewPath.Minimap);
				m_root = view != null ? view : transform;
			}
			return m_root;
		}
	}

	public void RegisterEvaluator(CurvePosition p_evaluator, GameObject p_minimapModel, bool p_hasSampler)
	{
		GameObject marker = p_minimapModel != null ? Instantiate(p_minimapModel) : new GameObject("marker");
		marker.name = p_evaluator.name + "_marker";
		marker.transform.SetParent(Root, false);
		m_markers.Add(new Marker { Evaluator = p_evaluator, Transform = marker.transform, IsPlayer = p_hasSampler });
	}

	private void LateUpdate()
	{
		if (StaticData.Race == null || StaticData.Race.MinimapPoints == null || StaticData.Race.MinimapPoints.Count < 2)
		{
			return;
		}

		LevelData level = RRApplication.Instance.Level.Data;
		float rotation = level != null ? level.MinimapRotation : RRApplication.Instance.Level.MinimapRotation;
		float scale = level != null ? level.MinimapScale : RRApplication.Instance.Level.MinimapScale;
		Quaternion turn = Quaternion.Euler(0f, 0f, rotation);

		for (int i = 0; i < m_markers.Count; i++)
		{
			Marker marker = m_markers[i];
			if (marker.Evaluator == null || marker.Transform == null)
			{
				continue;
			}
			float percent = marker.Evaluator.CurrentPercent + (marker.IsPlayer ? RRApplication.Instance.Track.TrackPlayerOffset : 0f);
			Vector2 point = GetOutlinePoint(StaticData.Race.MinimapPoints, PercentageUtils.NormalizeRatio(percent));
			marker.Transform.localPosition = turn * (Vector3)((point - new Vector2(0.5f, 0.5f)) * scale);
		}
	}

	private static Vector2 GetOutlinePoint(List<Vector2> p_points, float p_percent)
	{
		float length = 0f;
		for (int i = 0; i < p_points.Count; i++)
		{
			length += (p_points[(i + 1) % p_points.Count] - p_points[i]).magnitude;
		}

		float distance = p_percent * length;
		for (int i = 0; i < p_points.Count; i++)
		{
			Vector2 from = p_points[i];
			Vector2 to = p_points[(i + 1) % p_points.Count];
			float segment = (to - from).magnitude;
			if (distance <= segment && segment > 0f)
			{
				return Vector2.Lerp(from, to, distance / segment);
			}
			distance -= segment;
		}
		return p_points[0];
	}
}
