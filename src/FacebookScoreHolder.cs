/*
 * Builds a Facebook friends leaderboard for one race as cloned rows of a template, and submits the
 * player's time. SetupFacebookLeaderboard requests scores once the friend list is available, and
 * otherwise waits for the friend-list event. PrepareToSetupLeaderboard first sends any time stored
 * while logged out, then waits for the score-set event before requesting. SetFacebookLeaderboard
 * replaces the rows and raises OnLeaderboardSet. Enabling reruns setup for the last race id, and
 * disabling drops the event subscriptions and the score callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Branevia.hcapi.model.response.leaderboard;

public class FacebookScoreHolder : MonoBehaviour
{
    #region Events
    /// <summary>
    /// Raised after every rebuild of the rows, including when the leaderboard is null.
    /// </summary>
    public Action OnLeaderboardSet;
    #endregion

    #region Inspector Properties
    /// <summary>
    /// Template row. Clones are placed under the same parent, and CleanUpLeaderboard never destroys
    /// the template itself.
    /// </summary>
    public FacebookScoreComponent FriendReference;
    #endregion

    #region Attributes
    private FacebookGetScoreHelper m_facebookGetHelper;
    private string m_raceId;
    private bool m_subscribedScore;
    private bool m_subscribedFriendList;
    /// <summary>
    /// Clones created by the last rebuild, destroyed before the next one.
    /// </summary>
    private List<GameObject> m_currentLeaderboard;
    /// <summary>
    /// Time waiting to be submitted. -1 means none, and any value not above 0 is treated as none.
    /// </summary>
    private double m_storedScore = -1;
    #endregion

    #region MonoBehaviour methods
    private void Awake()
    {
        m_currentLeaderboard = new List<GameObject>();
    }

    private void OnEnable()
    {
        // Nothing happens here until SetupFacebookLeaderboard has set a race id.
        if (!string.IsNullOrEmpty(m_raceId))
        {
            SetupFacebookLeaderboard(m_raceId);
        }
    }
    #endregion

    #region Public methods
    internal void StoreFacebookScore(double p_seconds)
    {
        if (FacebookManager.Instance.IsLoggedIn)
        {
            FacebookManager.Instance.SetScore(gameObject, p_seconds);
        }
        else
        {
            // While logged out, the time is kept and only sent later by PrepareToSetupLeaderboard,
            // after the friend list arrives.
            m_storedScore = p_seconds;
        }
    }

    public void SetupFacebookLeaderboard(string p_raceId)
    {
        m_raceId = p_raceId;

        // The helper is created once and reused, so CleanUp detaches the callback from the same
        // instance that received it.
        if (m_facebookGetHelper == null)
        {
            m_facebookGetHelper = new FacebookGetScoreHelper();
        }

        if (FacebookManager.Instance.ValidFriendListReceived)
        {
            m_facebookGetHelper.GetScore(gameObject, m_raceId, SetFacebookLeaderboard);
        }
        else
        {
            // This subscription stays in place until CleanUp, so every later friend-list event
            // runs PrepareToSetupLeaderboard again.
            ControlFriendListSubscription(true);
        }
    }
    #endregion

    #region Private methods
    private void CleanUpLeaderboard()
    {
        for (int i = 0; i < m_currentLeaderboard.Count; i++)
        {
            if (m_currentLeaderboard[i] == null)
            {
                continue;
            }

            // Unity reports destroyed objects as null, so rows already destroyed elsewhere are
            // skipped.
            Destroy(m_currentLeaderboard[i]);
        }

        m_currentLeaderboard.Clear();
    }

    private void PrepareToSetupLeaderboard()
    {
        // Trace with a stored 74.5: SetScore sends it, the score-set subscription is made and the
        // field is reset. When OnScoreSet fires, this method runs again and takes the else branch,
        // requesting the board.
        if (m_storedScore > 0)
        {
            FacebookManager.Instance.SetScore(gameObject, m_storedScore);
            ControlScoreSubscription(true);

            m_storedScore = -1; // Not to set every time a new setup occurs
        }
        else
        {
            SetupFacebookLeaderboard(m_raceId);
        }
    }

    protected virtual void SetFacebookLeaderboard(Leaderboard p_leaderboard)
    {
        // Old rows are removed first, so a rebuild never duplicates entries.
        CleanUpLeaderboard();

        GameObject v_friendPrefab = FriendReference.gameObject;

        if (p_leaderboard == null)
        {
            AddDefaultPlayerEntry(v_friendPrefab);
        }
        else
        {
            string v_playerId = FacebookManager.Instance.PlayerId;
            bool v_foundPlayer = false;

            for (int i = 0; i < p_leaderboard.list.Count; i++)
            {
                LeaderboardEntry v_entry = p_leaderboard.list[i];

                var v_scoreData = new FacebookScoreTransport();
                v_scoreData.LeaderboardPosition = v_entry.position;
                // Converts the millisecond string to seconds.
                v_scoreData.PlayerTime = v_entry.GetTimeInSeconds();
                v_scoreData.PlayerName = FacebookManager.Instance.GetUserName(v_entry.id);

                bool v_isPlayer = v_playerId.Equals(v_entry.id);

                GameObject v_friendFBComponent = Instantiate(v_friendPrefab);
                v_friendFBComponent.SetActive(true);
                // Passing false for worldPositionStays keeps the template's local layout values
                // for the clone under the shared parent.
                v_friendFBComponent.transform.SetParent(v_friendPrefab.transform.parent, false);

                FacebookScoreComponent v_friendScoreComponent = v_friendFBComponent.GetComponent<FacebookScoreComponent>();
                v_friendScoreComponent.SetScoreComponent(v_scoreData, v_isPlayer);

                FacebookManager.Instance.GetUserPicture(v_entry.id, v_friendScoreComponent);

                if (v_isPlayer)
                {
                    v_foundPlayer = true;
                }

                m_currentLeaderboard.Add(v_friendFBComponent);
            }

            // The player always gets a row. When absent from the list, a default row is appended
            // after the friends.
            if (!v_foundPlayer)
            {
                AddDefaultPlayerEntry(v_friendPrefab);
            }
        }

        OnLeaderboardSet.SafeCall();
    }

    private void AddDefaultPlayerEntry(GameObject p_friendPrefab)
    {
        var v_scoreTransport = new FacebookScoreTransport();
        // Position and time -1 mark a player without a leaderboard entry.
        v_scoreTransport.LeaderboardPosition = -1;
        v_scoreTransport.PlayerTime = -1;
        v_scoreTransport.PlayerName = FacebookManager.Instance.GetPlayerName();

        GameObject v_friendFBComponent = Instantiate(p_friendPrefab);
        v_friendFBComponent.SetActive(true);
        v_friendFBComponent.transform.SetParent(p_friendPrefab.transform.parent, false);
        m_currentLeaderboard.Add(v_friendFBComponent);

        FacebookScoreComponent v_friendScoreComponent = v_friendFBComponent.GetComponent<FacebookScoreComponent>();
        v_friendScoreComponent.SetScoreComponent(v_scoreTransport, true);
        FacebookManager.Instance.GetPlayerPicture(v_friendScoreComponent);
    }

    private void OnDisable()
    {
        CleanUp();
    }

    private void ControlScoreSubscription(bool p_subscribe)
    {
        // Returns early when already in the wanted state, so repeated calls never add the handler
        // twice or remove one that was not added.
        if (m_subscribedScore == p_subscribe)
        {
            return;
        }

        m_subscribedScore = p_subscribe;

        if (m_subscribedScore)
        {
            FacebookManager.Instance.OnScoreSet += PrepareToSetupLeaderboard;
        }
        else
        {
            FacebookManager.Instance.OnScoreSet -= PrepareToSetupLeaderboard;
        }
    }

    private void ControlFriendListSubscription(bool p_subscribe)
    {
        if (m_subscribedFriendList == p_subscribe)
        {
            return;
        }

        m_subscribedFriendList = p_subscribe;
        if (m_subscribedFriendList)
        {
            FacebookManager.Instance.OnFriendlistFetched += PrepareToSetupLeaderboard;
        }
        else
        {
            FacebookManager.Instance.OnFriendlistFetched -= PrepareToSetupLeaderboard;
        }
    }

    private void CleanUp()
    {
        ControlScoreSubscription(false);
        ControlFriendListSubscription(false);

        // Detaches the SetFacebookLeaderboard callback that was passed to GetScore.
        if (m_facebookGetHelper != null)
        {
            m_facebookGetHelper.RemoveGetScoreListener(SetFacebookLeaderboard);
        }
    }
    #endregion
}
