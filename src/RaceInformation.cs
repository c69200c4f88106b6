/*
 * The laps and distance texts of a race card.
 */
using System;
using UnityEngine.UI;

[Serializable]
public class RaceInformation
{
    public Text Laps;
    public Text Distance;

    public void SetRaceInformation(int p_laps, float p_distance)
    {
        Laps.text = p_laps.ToString();
        Distance.text = p_distance.ToString("0.0");
    }
}
