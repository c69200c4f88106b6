/*
 * Hides a loading indicator once the nearest FacebookScoreHolder, on this object or a parent, has
 * built its leaderboard rows.
 */
using UnityEngine;

public class FacebookLoadingComponent : MonoBehaviour
{
    #region MonoBehaviour methods
    // Use this for initialization
    private void Start()
    {
        var v_scoreHolder = gameObject.GetComponentInParent<FacebookScoreHolder>();
        v_scoreHolder.OnLeaderboardSet += HandleLeaderboardSet;
    }
    #endregion

    #region Private methods
    private void HandleLeaderboardSet()
    {
        gameObject.SetActive(false);
    }
    #endregion
}
