/*
 * Shows an earned amount against a total as a number and an optional fill bar, with a counting
 * animation. SetAmount stores both values, picks the text colour and shows the final number.
 * StartAnimation then runs PlayAnimation, which steps the shown value once per interval and plays
 * the increment sound on each step. At the end it plays the good-result sound and invokes the
 * callback. With IsInverted set, the number counts up while the bar drains instead of filling.
 */
using System;
using System.Collections;

using Branevia.DoctorAudio;

using UnityEngine;
using UnityEngine.UI;

public class RewardsElement : MonoBehaviour
{
    #region Attributes
    [SerializeField]
    protected Text m_txtEarnedAmount;

    [SerializeField]
    protected Text m_txtTotalAmount;

    [SerializeField]
    protected GameObject m_goBright;

    [SerializeField]
    private Color m_proScoreTextColor = new Color(84/255f, 226/255f, 246/255f);

    [SerializeField]
    private Color m_normalScoreTextColor = new Color(1f, 1f, 1f);

    [SerializeField]
    protected Image m_imgBar;

    [SerializeField]
    protected bool IsInverted;

    [SerializeField]
    protected string m_incrementSound;

    [SerializeField]
    protected string m_totalEarnedSound;

    protected int m_earnedAmount;
    protected int m_totalAmount;

    #endregion

    public Action OnAnimationEnd;

    public void SetAmount(int p_earnedAmount, int p_totalAmount, bool p_forceNormal = false)
    {
        m_earnedAmount = p_earnedAmount;
        m_totalAmount = p_totalAmount;

        // The pro colour needs earned at least equal to total and no forced normal display, so 10
        // of 10 is pro and 7 of 10 is normal.
        bool v_isNotProScore = p_earnedAmount < p_totalAmount || p_forceNormal;
        m_txtEarnedAmount.color = v_isNotProScore ? m_normalScoreTextColor : m_proScoreTextColor;

        // The bright effect needs an exact match, so earning more than the total does not turn it
        // on.
        m_goBright.SetActive(m_earnedAmount == m_totalAmount);

        // The bar starts empty when counting up, while an inverted element shows its full earned
        // share and then drains it.
        UpdateAmountEarned(!IsInverted);
        UpdateAmountTotal();
    }
    
    public virtual void StartAnimation(float p_seconds, Action p_callBack)
    {
        StartCoroutine(PlayAnimation(p_seconds, p_callBack));
    }

    protected virtual IEnumerator PlayAnimation(float p_seconds, Action p_callBack)
    {
        int v_amount = IsInverted ? m_earnedAmount : 0;
        // With nothing earned, there is no delay between steps.
        float v_secondsToWait = m_earnedAmount == 0 ? 0 : p_seconds;

        // Trace with 3 earned, not inverted: shows 0, 1, 2, 3 and stops when the counter reaches
        // 4, giving four steps and four sounds. Inverted, the counter goes 3, 2, 1, 0, showing 0
        // up to 3 while the bar falls to empty.
        do
        {
            SetAmountEarned(v_amount);
            v_amount += (IsInverted ? -1 : 1);

            PlayIncrementSound();

            yield return new WaitForSeconds(v_secondsToWait);

            bool v_condition = (IsInverted ? v_amount >= 0 : v_amount <= m_earnedAmount);

            if (!v_condition)
            {
                break;
            }

        } while (true);

        CheckGoodResultFeedback();

        // Not reached when SkipAnimation stops the coroutine, so skipping never calls back.
        p_callBack.SafeCall();
    }

    public virtual bool HasEarnedGoodResult()
    {
        return m_earnedAmount >= m_totalAmount;
    }

    public void CheckGoodResultFeedback()
    {
        if (HasEarnedGoodResult() && !string.IsNullOrEmpty(m_totalEarnedSound))
        {
            DoctorAudio.Play(m_totalEarnedSound, false);
        }
    }

    protected virtual void PlayIncrementSound()
    {
        if (!string.IsNullOrEmpty(m_incrementSound))
        {
            DoctorAudio.Play(m_incrementSound, false);
        }
    }

    private void SetAmountEarned(int p_earnedAmount)
    {
        // When inverted, the text shows how much has drained so far, so it still counts up to the
        // earned amount.
        m_txtEarnedAmount.text = (IsInverted ? m_earnedAmount - p_earnedAmount : p_earnedAmount).ToString();

        if (m_imgBar != null)
        {
            m_imgBar.fillAmount = (float)p_earnedAmount / (float)m_totalAmount;
        }
    }

    private void UpdateAmountEarned(bool p_setEmptyBar = false)
    {
        m_txtEarnedAmount.text = m_earnedAmount.ToString();

        if (m_imgBar != null)
        {
            m_imgBar.fillAmount = p_setEmptyBar ? 0 : (float)m_earnedAmount / (float)m_totalAmount;
        }
    }

    private void UpdateAmountTotal()
    {
        if (m_txtTotalAmount == null)
        {
            return;
        }

        // Inverted elements show the earned amount as their total.
        int v_totalAmount = IsInverted ? m_earnedAmount: m_totalAmount;
        m_txtTotalAmount.text = string.Format("/{0}", v_totalAmount.ToString());
    }

    public void CheckProScoreTotalColor()
    {
        if (HasEarnedGoodResult())
        {
            int v_totalAmount = IsInverted ? m_earnedAmount : m_totalAmount;
            // Wraps the total in a rich-text colour tag.
            m_txtTotalAmount.text = string.Format("<color=#8EA4B3FF>/{0}</color>", v_totalAmount.ToString());
        }
    }

    public virtual void SkipAnimation()
    {
        StopAllCoroutines();
        // Jumps to the final bar state: the full earned share when counting up, or empty when
        // inverted, matching the last animation step.
        UpdateAmountEarned(IsInverted);
    }
}
