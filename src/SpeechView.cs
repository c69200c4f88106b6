/*
 * Shows a localized message in one of two speech bubbles and hides it again on a timer.
 * DisplayMessage asks the controller which side owns the key, fills that side's text, activates
 * the bubble and pops it in. A coroutine then plays the same clip backward and deactivates the
 * bubble. IsShowingMessage stays true for about three seconds: two visible and one for the exit
 * animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpeechView : BaseView
{
    [SerializeField] private UIAnimationComponent m_leftSpeech;
    [SerializeField] private UIAnimationComponent m_rightSpeech;

    [SerializeField] private Text m_txtLeft;
    [SerializeField] private Text m_txtRight;

    /// <summary>
    /// Casts the base view's controller, giving null if it is not a SpeechController.
    /// </summary>
    protected SpeechController m_controller
    {
        get { return base.m_controller as SpeechController; }
    }

    public bool IsShowingMessage { get; private set; }

    public void DisplayMessage(string p_key)
    {
        var side = m_controller.GetSpeechSide(p_key);

        ShowMessage(p_key, side);

        // Setting the flag after ShowMessage still works, because the hide coroutine clears it
        // only after waiting three seconds.
        IsShowingMessage = true;
    }


    private void ShowMessage(string p_key, SpeechController.SpeechSide p_speechSide)
    {
        switch (p_speechSide)
        {
            case SpeechController.SpeechSide.Left:
                m_txtLeft.text = TextLocalization.Localize(p_key);

                m_leftSpeech.gameObject.SetActive(true);
                m_leftSpeech.PlayForward1x("pop_up_in");
                break;

            case SpeechController.SpeechSide.Right:
                m_txtRight.text = TextLocalization.Localize(p_key);

                m_rightSpeech.gameObject.SetActive(true);
                m_rightSpeech.PlayForward1x("pop_up_in");
                break;
        }

        // Any other side value shows nothing, yet still starts the timer that clears
        // IsShowingMessage.
        StartCoroutine(HideMessage(p_speechSide));
    }



    private IEnumerator HideMessage(SpeechController.SpeechSide p_speechSide)
    {
        yield return new WaitForSeconds(2f);

        switch (p_speechSide)
        {
            case SpeechController.SpeechSide.Left:
                m_leftSpeech.PlayBackward1xAndDeactivate("pop_up_in");
                break;
            case SpeechController.SpeechSide.Right:
                m_rightSpeech.PlayBackward1xAndDeactivate("pop_up_in");
                break;
        }

        yield return new WaitForSeconds(1f);

        IsShowingMessage = false;
    }
}
