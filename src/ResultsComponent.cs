/*
 * First board of the results screen: the player's finishing position and time, the leaderboard
 * header and the offline score list (one row per score, cloned from a template row). Its next
 * button leads to the first of the following boards the race earned (rewards, unlocked car,
 * pending upgrade); with none, the board shows the buttons that leave the race instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResultsComponent : MonoBehaviour
{
    [SerializeField]
    private Text m_txtPosition;
    [SerializeField]
    private Text m_txtPositionSuffix;
    [SerializeField]
    private Text m_txtTime;
    [SerializeField]
    private Text m_txtLeaderboardHeader;
    [SerializeField]
    private FacebookScoreComponent m_scoreTemplate;
    [SerializeField]
    private GameObject m_goNextButton;
    [SerializeField]
    private GameObject m_goLeaveButtons;
    [SerializeField]
    private RewardsComponent m_rewardsBoard;
    [SerializeField]
    private CarRewardsComponent m_carRewardsBoard;
    [SerializeField]
    private UpgradeRewardsComponent m_upgradeRewardsBoard;

    private MonoBehaviour m_nextBoard;
    private List<GameObject> m_scoreRows = new List<GameObject>();

    public void SetLeaderboardHeaderText(string p_text)
    {
        m_txtLeaderboardHeader.text = p_text;
    }

    public void SetNextButton(bool p_hasRewards, bool p_hasUnlockedCar, bool p_hasPendingUpgrade)
    {
        m_nextBoard = p_hasRewards ? m_rewardsBoard
            : p_hasUnlockedCar ? m_carRewardsBoard
            : p_hasPendingUpgrade ? (MonoBehaviour)m_upgradeRewardsBoard : null;

        // The results board opens first; the others wait for their turn.
        gameObject.SetActive(true);
        m_rewardsBoard.gameObject.SetActive(false);
        m_carRewardsBoard.gameObject.SetActive(false);
        m_upgradeRewardsBoard.gameObject.SetActive(false);

        m_goNextButton.SetActive(m_nextBoard != null);
        m_goLeaveButtons.SetActive(m_nextBoard == null);
    }

    public void SetPodium(int p_position, float p_totalTime)
    {
        m_txtPosition.text = p_position.ToString();
        m_txtPositionSuffix.text = HudController.GetOrdinal(p_position).ToUpper();
        m_txtTime.text = FormatTime(p_totalTime);
    }

    public void SetScores(List<FacebookScoreTransport> p_scores)
    {
        for (int i = 0; i < m_scoreRows.Count; i++)
        {
            Destroy(m_scoreRows[i]);
        }
        m_scoreRows.Clear();

        GameObject v_template = m_scoreTemplate.gameObject;
        for (int i = 0; i < p_scores.Count; i++)
        {
            GameObject v_row = Instantiate(v_template);
            v_row.SetActive(true);
            v_row.transform.SetParent(v_template.transform.parent, false);
            v_row.GetComponent<FacebookScoreComponent>().SetScoreComponent(p_scores[i], true);
            m_scoreRows.Add(v_row);
        }
    }

    public void OnNextClick()
    {
        gameObject.SetActive(false);
        m_nextBoard.gameObject.SetActive(true);
    }

    internal static string FormatTime(double p_seconds)
    {
        TimeSpan v_time = TimeSpan.FromSeconds(p_seconds);
        return string.Format("{0:00}'{1:00}''{2:00}", (int)v_time.TotalMinutes, v_time.Seconds, v_time.Milliseconds / 10);
    }
}
