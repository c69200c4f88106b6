/*
 * Serializable time-of-day and weather pair that describes the conditions of a race.
 */
using System;
using UnityEngine;

[Serializable]
public class RaceConditions
{
	public ETimeOfDay TimeOfDay;
	public EWeather Weather;

    /// <summary>
    /// Used by serialized fields that need an instance before any values are assigned.
    /// </summary>
    public RaceConditions()
    {}

    public RaceConditions( ETimeOfDay p_time, EWeather p_weather )
	{
		TimeOfDay = p_time;
		Weather = p_weather;
	}
}
