/*
 * The retry or quit confirmation over the pause menu. ShowConfirmation keeps the pending choice
 * and titles the view with it. Yes leaves the race through RRApplication, reporting the race as
 * forfeited when it was still running; no closes the modal and returns to the pause menu.
 */
using com.branevia.platform;
using com.branevia.retroracers.model.item.player.race;
using Branevia.HorizonChase.UINavigation.Context;

public class ConfirmationModalController : BaseController
{
    private ConfirmationType m_type;

    protected override string m_path
    {
        get { return UIManager.ViewPath.ConfirmationModal; }
    }

    protected ConfirmationModal m_view
    {
        get { return base.m_view as ConfirmationModal; }
    }

    internal void ShowConfirmation(ConfirmationType p_type)
    {
        m_type = p_type;
        m_view.SetConfirmationType(p_type);
        Show();
        HudController.ChangeNavContext(UINavContextId.ConfirmationModal);
    }

    internal void OnAnswerClick(bool p_yes)
    {
        Hide();

        if (!p_yes)
        {
            HudController.ChangeNavContext(UINavContextId.PauseMenu);
            return;
        }

        GameManager v_game = RRApplication.Instance.Game;
        PlayerRace v_playerRace = StaticData.Race == null ? null : PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerRace>(StaticData.Race.ItemId);
        if (v_game.HasGameStarted && !v_game.HasGameFinished && v_playerRace != null)
        {
            TelemetryManager.DispatchRaceFailed(v_playerRace.TimesRaced, RRApplication.Instance.Upgrades.ActiveUpgradesMask, true);
        }

        RRApplication.Instance.OnConfirmationClick(m_type);
    }
}
