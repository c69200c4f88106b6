/*
 * The score of a race card: the player's best score out of the race's pro score, and the pro score
 * mark when the player has made it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ScoreInformation
{
    public Text Score;
    public GameObject ProScore;

    public void SetScore(bool p_hasProScore, int p_current, int p_max)
    {
        Score.text = string.Format("{0}/{1}", p_current, p_max);
        ProScore.SetActive(p_hasProScore);
    }
}
