/*
 * The friends leaderboard tab of a race card: its root object and the score holder that fills it.
 */
using System;
using UnityEngine;

[Serializable]
public class FacebookInformation
{
    public GameObject Root;
    public FacebookScoreHolder ScoreHolder;
}
