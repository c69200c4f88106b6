/*
 * Rewards board of the results screen: the race title, the points gained over the previous best,
 * the pro score and new record marks, and one counter each for position tokens, coins, fuel and
 * the total. When the board opens the counters count up one after another; then the player's
 * token total is refreshed through OnUpdatePlayerScore. A click skips the counting, and so does
 * leaving the board before it ends. Its next button leads to the unlocked car or the pending
 * upgrade; with neither, the board shows the buttons that leave the race instead.
 */
using System;
using System.Collections;
using Branevia.HorizonChase.UINavigation.Context;
using UnityEngine;
using UnityEngine.UI;

public class RewardsComponent : MonoBehaviour
{
    public Action OnUpdatePlayerScore;

    [SerializeField]
    private Text m_txtTitle;
    [SerializeField]
    private Text m_txtCoinPlusValue;
    [SerializeField]
    private Text m_txtPosition;
    [SerializeField]
    private GameObject m_goProScore;
    [SerializeField]
    private GameObject m_goNewRecord;
    [SerializeField]
    private RewardsElement m_positionElement;
    [SerializeField]
    private RewardsElement m_coinsElement;
    [SerializeField]
    private FuelRewardsElement m_fuelElement;
    [SerializeField]
    private RewardsElement m_totalElement;
    [SerializeField]
    private float m_secondsPerStep = 0.05f;
    [SerializeField]
    private GameObject m_goNextButton;
    [SerializeField]
    private GameObject m_goLeaveButtons;
    [SerializeField]
    private CarRewardsComponent m_carRewardsBoard;
    [SerializeField]
    private UpgradeRewardsComponent m_upgradeRewardsBoard;

    private bool m_hasProScore;
    private bool m_counted;
    private MonoBehaviour m_nextBoard;

    public void SetTitle(string p_raceName)
    {
        m_txtTitle.text = TextLocalization.Localize(p_raceName);
    }

    public void SetCoinPlusValue(int p_pointsDiff)
    {
        m_txtCoinPlusValue.text = string.Format("+{0}", Mathf.Max(p_pointsDiff, 0));
    }

    public void SetProScore(bool p_hasProScore)
    {
        m_hasProScore = p_hasProScore;
        m_goProScore.SetActive(p_hasProScore);
    }

    public void SetPosition(int p_position, int p_earnedTokens, int p_possibleTokens)
    {
        m_txtPosition.text = p_position + HudController.GetOrdinal(p_position).ToUpper();
        m_positionElement.SetAmount(p_earnedTokens, p_possibleTokens, !m_hasProScore);
    }

    public void SetFuel(int p_fuel, int p_maxFuel)
    {
        m_fuelElement.SetAmount(p_fuel, p_maxFuel, !m_hasProScore);
    }

    public void SetCoins(int p_collected, int p_available)
    {
        m_coinsElement.SetAmount(p_collected, p_available, !m_hasProScore);
    }

    public void SetTotalScore(int p_received, int p_maxProScore)
    {
        m_totalElement.SetAmount(p_received, p_maxProScore, !m_hasProScore);
    }

    public void SetNewRecord(bool p_newRecord)
    {
        m_goNewRecord.SetActive(p_newRecord);
    }

    public void SetNextButton(bool p_hasUpgrade, bool p_hasCarUnlock)
    {
        m_nextBoard = p_hasCarUnlock ? m_carRewardsBoard : p_hasUpgrade ? (MonoBehaviour)m_upgradeRewardsBoard : null;
    }

    public void OnNextClick()
    {
        if (!m_counted)
        {
            OnSkipClick();
        }
        gameObject.SetActive(false);
        m_nextBoard.gameObject.SetActive(true);
    }

    public void OnSkipClick()
    {
        StopAllCoroutines();
        RewardsElement[] v_elements = { m_positionElement, m_coinsElement, m_fuelElement, m_totalElement };
        for (int i = 0; i < v_elements.Length; i++)
        {
            v_elements[i].SkipAnimation();
        }
        FinishCounting();
    }

    private void OnEnable()
    {
        m_goNextButton.SetActive(m_nextBoard != null);
        m_goLeaveButtons.SetActive(m_nextBoard == null);
        HudController.ChangeNavContext(UINavContextId.RewardsScreen);
        StartCoroutine(CountCR());
    }

    private IEnumerator CountCR()
    {
        yield return StartCoroutine(Count(m_positionElement));
        yield return StartCoroutine(Count(m_coinsElement));
        yield return StartCoroutine(Count(m_fuelElement));
        yield return StartCoroutine(Count(m_totalElement));
        FinishCounting();
    }

    private IEnumerator Count(RewardsElement p_element)
    {
        bool v_done = false;
        p_element.StartAnimation(m_secondsPerStep, () => v_done = true);
        while (!v_done)
        {
            yield return null;
        }
    }

    private void FinishCounting()
    {
        m_counted = true;
        m_totalElement.CheckProScoreTotalColor();
        OnUpdatePlayerScore.SafeCall();
    }
}
