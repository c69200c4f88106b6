/*
 * The visible road ahead of the player. Its path nodes follow the sampled points of the track
 * (optionally eased towards them), the road texture scrolls by the distance driven, and the lane
 * count comes from the section being shown. When the count changes, the transition starts at the
 * far end of the view and the new count applies at the player once the transition has scrolled
 * past; until then the old one does.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(TrackNodeOffsetCalculator))]
public class TrackView : MonoBehaviour
{
	[SerializeField]
	private bool m_lerpTrackControlPoints;
	[SerializeField]
	private float m_nodeLerpSpeed = 10f;
	[SerializeField]
	private int m_defaultNumberOfLanes = 3;
	[SerializeField]
	private GameObject m_dirtParticlePrefab;

	private List<TrackNode> m_nodes = new List<TrackNode>();
	private TrackNode m_referenceNode;
	private int m_numberOfLanes;
	private int m_previousNumberOfLanes;
	private float m_transitionOffsetPercentage = -1f;
	private float m_textureOffset;

	public bool LerpTrackControlPoints
	{
		get { return m_lerpTrackControlPoints; }
	}

	public float NodeLerpSpeed
	{
		get { return m_nodeLerpSpeed; }
	}

	public TrackNode ReferenceNode
	{
		get { return m_referenceNode; }
	}

	public Texture RoadTexture { get; private set; }

	public Texture TransitionTexture { get; private set; }

	/// <summary>
	/// How far the road texture has scrolled, in curve units.
	/// </summary>
	public float TextureOffset
	{
		get { return m_textureOffset; }
	}

	private void Awake()
	{
		if (GetComponent<TrackNodeOffsetCalculator>() == null)
		{
			gameObject.AddComponent<TrackNodeOffsetCalculator>();
		}
		m_numberOfLanes = m_previousNumberOfLanes = m_defaultNumberOfLanes;
	}

	public void HandleOffsetChange(float p_offset)
	{
		m_textureOffset += p_offset;
		if (m_transitionOffsetPercentage >= 0f)
		{
			m_transitionOffsetPercentage -= p_offset / TrackManager.TRACK_LENGTH_IN_CURVE_UNITS;
			if (m_transitionOffsetPercentage < 0f)
			{
				m_previousNumberOfLanes = m_numberOfLanes;
			}
		}
	}

	public void SetTrack(List<Vector3> p_points)
	{
		while (m_nodes.Count < p_points.Count)
		{
			GameObject node = new GameObject("node_" + m_nodes.Count);
			node.transform.SetParent(transform, false);
			node.transform.localPosition = p_points[m_nodes.Count];
			m_nodes.Add(node.AddComponent<TrackNode>());
		}

		float lerp = m_lerpTrackControlPoints ? Mathf.Clamp01(m_nodeLerpSpeed * TimeManager.deltaTime) : 1f;
		float nearest = float.MaxValue;
		for (int i = 0; i < m_nodes.Count; i++)
		{
			Transform node = m_nodes[i].transform;
			node.gameObject.SetActive(i < p_points.Count);
			if (i >= p_points.Count)
			{
				continue;
			}
			node.localPosition = Vector3.Lerp(node.localPosition, p_points[i], lerp);
			if (Mathf.Abs(p_points[i].z) < nearest)
			{
				nearest = Mathf.Abs(p_points[i].z);
				m_referenceNode = m_nodes[i];
			}
		}
	}

	public int GetNumberOfLanes()
	{
		return m_numberOfLanes;
	}

	/// <summary>
	/// The lane count at the player's position.
	/// </summary>
	public int GetCurrentNumberOfLanes()
	{
		return m_previousNumberOfLanes;
	}

	/// <summary>
	/// Props stand clear of the wider of the two roads while a transition is shown.
	/// </summary>
	public int GetNumberOfLanesForProp()
	{
		return Mathf.Max(m_numberOfLanes, m_previousNumberOfLanes);
	}

	public float GetTrackOffsetRatioToRealWorld()
	{
		return TrackManager.TRACK_OFFSET_RATIO_TO_REAL_WORLD;
	}

	public Transform GetPathNodeTransform(int p_index)
	{
		return m_nodes[p_index].transform;
	}

	public Transform GetLastPathNodeTransform()
	{
		return m_nodes[GetPathNodeCount() - 1].transform;
	}

	public int GetPathNodeCount()
	{
		int count = 0;
		while (count < m_nodes.Count && m_nodes[count].gameObject.activeSelf)
		{
			count++;
		}
		return count;
	}

	public void SetSplineTextureInfo(SplineTextureInfo p_info, Texture p_transitionTexture)
	{
		RoadTexture = p_info.Texture;
		TransitionTexture = p_transitionTexture;
		m_numberOfLanes = p_info.TrackInfo.NumberOfLanes;
		if (m_transitionOffsetPercentage < 0f)
		{
			m_previousNumberOfLanes = m_numberOfLanes;
		}
	}

	public void SetTransitionOffsetPercentage(float p_percentage)
	{
		m_transitionOffsetPercentage = p_percentage;
	}

	/// <summary>
	/// A dirt particle at the given point, moved sideways by the lateral offset; null when the
	/// track has no dirt particle.
	/// </summary>
	public GameObject GetDirtParticle(Vector3 p_position, float p_lateralOffset)
	{
		if (m_dirtParticlePrefab == null)
		{
			return null;
		}
		return RetroRacer.Utils.ObjectPool.Instance.Spawn(m_dirtParticlePrefab, transform, p_position + new Vector3(p_lateralOffset, 0f, 0f));
	}
}
