/*
 * The road texture drawn where the track changes from one lane count to another.
 */
using System;
using UnityEngine;

[Serializable]
public class TrackTransitionInfo
{
	public int OriginalNumberOfLanes;

	public int NewNumberOfLanes;

	public Texture TransitionTexture;
}
