/*
 * The in-race pause menu. Sound and effects switches change the profile and the mixer as the
 * options screen does; resume hands over to the HUD, which counts down before the race goes on;
 * retry and quit ask for confirmation first; controls opens the control scheme screen.
 */
using Branevia.HorizonChase.UINavigation.Context;
using UnityEngine;

public class PauseController : BaseController
{
    protected override string m_path
    {
        get { return UIManager.ViewPath.PauseView; }
    }

    internal void OnToggleSound(bool p_value)
    {
        UserProfilePersistence.Instance.SetMusic(p_value);
        AudioManager.SetMusic(p_value);
    }

    internal void OnToggleEffects(bool p_value)
    {
        UserProfilePersistence.Instance.SetSFX(p_value);
        AudioManager.SetSFX(p_value);
    }

    internal void OnResumeClick()
    {
        RRApplication.Instance.UI.HUD.Resume();
    }

    internal void OnRetryClick()
    {
        ComponentFactory<ConfirmationModalController>.Get(transform).ShowConfirmation(ConfirmationType.Retry);
    }

    internal void OnQuitClick()
    {
        ComponentFactory<ConfirmationModalController>.Get(transform).ShowConfirmation(ConfirmationType.Quit);
    }

    internal void OnControlsClick()
    {
        InputSelectionView v_controls = RRApplication.Instance.UI.IngameUITransform.GetComponentInChildren<InputSelectionView>(true);
        if (v_controls == null)
        {
            Debug.LogError("[PauseController] No control selection screen in the race UI.");
            return;
        }

        v_controls.gameObject.SetActive(true);
        HudController.ChangeNavContext(UINavContextId.ControlSelection);
    }
}
