/*
 * One section of the spline, from StartPercentage up to EndPercentage (wrapping past 1 when the
 * end is lower), with its road layout and the texture the track view draws there.
 */
using System;
using UnityEngine;

[Serializable]
public struct SplineTextureInfo
{
	public float StartPercentage;

	public float EndPercentage;

	public SplineTrackInfo TrackInfo;

	public Texture Texture;

	public bool Contains(float p_percentage)
	{
		float percentage = PercentageUtils.NormalizeRatio(p_percentage);
		if (StartPercentage <= EndPercentage)
		{
			return percentage >= StartPercentage && percentage < EndPercentage;
		}
		return percentage >= StartPercentage || percentage < EndPercentage;
	}
}
