/*
 * The weather and time-of-day icons of a race card: SetConditions shows the icon of the race's
 * time of day and of its weather (no icon when the weather is None) and hides the others.
 */
using System;
using UnityEngine;

[Serializable]
public class ConditionIcons
{
    public GameObject Day;
    public GameObject Sunset;
    public GameObject Night;
    public GameObject Rain;
    public GameObject Snow;
    public GameObject Cloudy;

    public void SetConditions(RaceConditions p_conditions)
    {
        Day.SetActive(p_conditions.TimeOfDay == ETimeOfDay.Day);
        Sunset.SetActive(p_conditions.TimeOfDay == ETimeOfDay.Sunset);
        Night.SetActive(p_conditions.TimeOfDay == ETimeOfDay.Night);
        Rain.SetActive(p_conditions.Weather == EWeather.Rain);
        Snow.SetActive(p_conditions.Weather == EWeather.Snow);
        Cloudy.SetActive(p_conditions.Weather == EWeather.Cloudy);
    }
}
