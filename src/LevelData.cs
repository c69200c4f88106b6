/*
 * Everything one race loads: the spline whose children are the control points, the gameplay data,
 * the environment animation and background textures, and how the minimap is turned and scaled.
 */
using UnityEngine;

public class LevelData : ScriptableObject
{
	public GameObject Spline;

	public RaceData GameplayData;

	public AnimationClip EnvironmentAnimationClip;

	public Texture DayTexture;

	public Texture NightTexture;

	public Texture AlphaTexture;

	public float MinimapRotation;

	public float MinimapScale = 1f;
}
