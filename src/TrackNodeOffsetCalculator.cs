/*
 * Finds points along the visible road: a fraction of the road's length (0 at its first path node,
 * 1 at its last) gives the position between the track view's path nodes.
 */
using UnityEngine;

public class TrackNodeOffsetCalculator : MonoBehaviour
{
	private TrackView m_trackView;

	private TrackView View
	{
		get { return m_trackView != null ? m_trackView : (m_trackView = GetComponent<TrackView>()); }
	}

	public Vector3 GetPositionByPercent(float p_trackPercentage)
	{
		int count = View.GetPathNodeCount();
		if (count == 0)
		{
			return transform.position;
		}

		float length = 0f;
		for (int i = 1; i < count; i++)
		{
			length += Vector3.Distance(View.GetPathNodeTransform(i - 1).position, View.GetPathNodeTransform(i).position);
		}

		float distance = Mathf.Clamp01(p_trackPercentage) * length;
		for (int i = 1; i < count; i++)
		{
			Vector3 from = View.GetPathNodeTransform(i - 1).position;
			Vector3 to = View.GetPathNodeTransform(i).position;
			float segment = Vector3.Distance(from, to);
			if (distance <= segment && segment > 0f)
			{
				return Vector3.Lerp(from, to, distance / segment);
			}
			distance -= segment;
		}
		return View.GetLastPathNodeTransform().position;
	}
}
