/*
 * The road layout of one track section: its number of lanes.
 */
using System;

[Serializable]
public struct SplineTrackInfo
{
	public int NumberOfLanes;
}
