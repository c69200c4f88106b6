/*
 * Starts and stops rain or snow, each over a given transition duration.
 */
using UnityEngine;

/// <summary>
/// Abstracts the WeatherMenager class, so that it can be used inside model classes
/// without creating coupling.
/// </summary>
public interface IWeatherEventHandler
{
    void StartRain(float p_transitionDuration);
    void StopRain(float p_transitionDuration);
    void StartSnow(float p_transitionDuration);
    void StopSnow(float p_transitionDuration);
}
