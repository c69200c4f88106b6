using System;
using UnityEngine;

[System.Serializable]
public class MinMaxRange
{
    public float RangeStart;
    public float RangeEnd = 1.0f;

	public MinMaxRange(float p_start = 0.0f, float p_end = 1.0f)
	{
		RangeStart = p_start;
		RangeEnd = p_end;
	}
		
	/// <summary>
	/// Gets a random value inside the range.
	/// </summary>
	/// <returns>The random value.</returns>
	public float GetRandomValue()
	{
        return UnityEngine.Random.Range(RangeStart , RangeEnd);
    }
}

/// <summary>
/// Limits of the sliders drawn for a MinMaxRange field.
/// </summary>
public class MinMaxRangeAttribute : PropertyAttribute
{
	public float MinLimit;
	public float MaxLimit;

	public MinMaxRangeAttribute(float p_minLimit, float p_maxLimit)
	{
		MinLimit = p_minLimit;
		MaxLimit = p_maxLimit;
	}
}
