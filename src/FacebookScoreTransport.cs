/*
 * Carries the data for one displayed leaderboard row. FacebookScoreHolder fills the name, position
 * and time, using -1 for both numbers in the player's default row, and leaves PlayerTexture unset.
 */
using UnityEngine;

public class FacebookScoreTransport
{
    #region Attributes
    public string PlayerName;
    public int LeaderboardPosition;
    public double PlayerTime;
    public Texture PlayerTexture;
    #endregion

    #region Constructors
    public FacebookScoreTransport()
    {
    }

    public FacebookScoreTransport(string p_name, int p_position, double p_time, Texture p_texture)
    {
        PlayerName = p_name;
        LeaderboardPosition = p_position;
        PlayerTime = p_time;
        PlayerTexture = p_texture;
    }
    #endregion
}
