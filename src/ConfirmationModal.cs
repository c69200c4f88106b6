/*
 * Sets the heading text from a ConfirmationType and sends yes or no clicks to the controller as
 * true or false.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmationModal : BaseView {

    public Text m_title;

    /// <summary>
    /// The cast with as gives null unless the base controller is a ConfirmationModalController,
    /// which both click handlers require.
    /// </summary>
    protected ConfirmationModalController m_controller {
        get {
            return base.m_controller as ConfirmationModalController;
        }
    }

    public void SetHeaderTitle(string p_text) {
        m_title.text = p_text;
    }

    public void OnYesClick() {
        m_controller.OnAnswerClick(true);
    }

    public void OnNoClick() {
        m_controller.OnAnswerClick(false);
    }

    internal void SetConfirmationType(ConfirmationType p_type) {
        // Values not listed here leave the current title unchanged.
        switch(p_type) {
            case ConfirmationType.None: {
                    SetHeaderTitle(string.Empty);
                    break;
                }
            case ConfirmationType.Retry: {
                    SetHeaderTitle("RETRY");
                    break;
                }
            case ConfirmationType.Quit: {
                    SetHeaderTitle("QUIT");
                    break;
                }
        }
    }

}
