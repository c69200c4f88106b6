/*
 * Immutable animation name with a layer, defaulting to 0, and a blend weight, defaulting to 1.0.
 */
using System;

public struct CarAnimationInfo
{
	public CarAnimationInfo(String p_animationName, int p_layer = 0, float p_weight = 1.0f)
	{
		this.AnimationName = p_animationName;
		this.Weight = p_weight;
		this.Layer = p_layer;
	}

	public String AnimationName { get; private set; }
	public int Layer { get; private set; }
	public float Weight { get; private set; }
}
