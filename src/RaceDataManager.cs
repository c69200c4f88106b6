/*
 * Holds the gameplay data of the race being played and follows the visible stretch of track: the
 * first report sets the road texture, and whenever the far end of the view reaches a section with
 * another lane count the texture changes (with the transition texture between the two counts);
 * props whose spline position comes into view are handed to the track to spawn. Lane counts are
 * read over all sections; the start line sits at the data's finish line percentage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RaceDataManager : MonoBehaviour
{
	private RaceData m_data;
	private bool m_textureInitialized;
	private int m_currentNumberOfLanes;
	private float m_lastEndPercent;

	public Action<SplineTextureInfo, Texture> OnInitializeTexture;
	public Action<SplineTextureInfo, Texture> OnTextureChange;

	public RaceData Data
	{
		get { return m_data; }
		set
		{
			m_data = value;
			m_textureInitialized = false;
		}
	}

	public float RaceStartingPosition
	{
		get { return m_data.FinishLinePercentage; }
	}

	public void Clear()
	{
		Data = null;
	}

	public int GetMaxNumberOfLanes()
	{
		List<SplineTextureInfo> infos = m_data.TextureInfos;
		if (infos.Count == 0)
		{
			return RRApplication.Instance.Track.GetNumberOfLanes();
		}

		int max = infos[0].TrackInfo.NumberOfLanes;
		for (int i = 1; i < infos.Count; i++)
		{
			max = Mathf.Max(max, infos[i].TrackInfo.NumberOfLanes);
		}
		return max;
	}

	public int GetMinNumberOfLanes()
	{
		List<SplineTextureInfo> infos = m_data.TextureInfos;
		if (infos.Count == 0)
		{
			return RRApplication.Instance.Track.GetNumberOfLanes();
		}

		int min = infos[0].TrackInfo.NumberOfLanes;
		for (int i = 1; i < infos.Count; i++)
		{
			min = Mathf.Min(min, infos[i].TrackInfo.NumberOfLanes);
		}
		return min;
	}

	public SplineTextureInfo? GetTextureInfoForPercentage(float p_percentage)
	{
		List<SplineTextureInfo> infos = m_data.TextureInfos;
		for (int i = 0; i < infos.Count; i++)
		{
			if (infos[i].Contains(p_percentage))
			{
				return infos[i];
			}
		}
		return null;
	}

	/// <summary>
	/// p_startPercent to p_endPercent is the stretch the track sampler covers; only as much of it as
	/// the visible track shows (TrackManager.PlayerViewDistance) counts.
	/// </summary>
	public void HandleTrackPositionChange(float p_startPercent, float p_endPercent)
	{
		p_endPercent = p_startPercent + Mathf.Min(p_endPercent - p_startPercent, RRApplication.Instance.Track.PlayerViewDistance);

		if (!m_textureInitialized)
		{
			m_textureInitialized = true;
			m_lastEndPercent = p_startPercent;
			SplineTextureInfo? first = GetTextureInfoForPercentage(p_startPercent);
			if (first != null)
			{
				m_currentNumberOfLanes = first.Value.TrackInfo.NumberOfLanes;
				OnInitializeTexture.SafeCall(first.Value, null);
			}
		}

		SplineTextureInfo? ahead = GetTextureInfoForPercentage(p_endPercent);
		if (ahead != null && ahead.Value.TrackInfo.NumberOfLanes != m_currentNumberOfLanes)
		{
			int previous = m_currentNumberOfLanes;
			m_currentNumberOfLanes = ahead.Value.TrackInfo.NumberOfLanes;
			RRApplication.Instance.Track.SetTransitionOffsetPercentage(1f);
			OnTextureChange.SafeCall(ahead.Value, m_data.GetTransitionTexture(previous, m_currentNumberOfLanes));
		}

		ActivatePropsInView(p_endPercent);
	}

	/// <summary>
	/// Spawns the props whose spline position lies between the last reported far end of the view
	/// and the new one (around the loop).
	/// </summary>
	private void ActivatePropsInView(float p_endPercent)
	{
		// Less than half a lap per report: a larger step means the view moved back.
		float travelled = PercentageUtils.NormalizeRatio(p_endPercent - m_lastEndPercent);
		if (travelled <= 0f || travelled > 0.5f)
		{
			return;
		}

		List<PropData> props = m_data.PropData;
		for (int i = 0; i < props.Count; i++)
		{
			float ahead = PercentageUtils.NormalizeRatio(props[i].SplinePercentage - m_lastEndPercent);
			if (ahead > 0f && ahead <= travelled)
			{
				RRApplication.Instance.Track.ActivateProp(props[i]);
			}
		}
		m_lastEndPercent = p_endPercent;
	}
}
