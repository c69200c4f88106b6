/*
 * The scene table's scenes after a race: credits, game over, congratulations, easter egg (see SceneTable.cs).
 * The credits' and the easter egg's content is art: blank here.
 */
using System.Collections.Generic;

public static partial class SceneTable
{
    private static IEnumerable<string> CreditsScene()
    {
        yield return "Credits: CreditsControllerSkip";
    }

    /// <summary>
    /// GameOverView and its widgets: the completion counter, a glass box an extra, the reward and goal
    /// popups (their OK is one button, Return while a popup waits), then the next button to the map.
    /// </summary>
    private static IEnumerable<string> GameOverScene()
    {
        const string popups = "'AllRewardsPopup':{'m_popupAnimation':'GameOver/Reward','m_okTrigger':'GameOver/Ok','m_soundtrackDescription':'GameOver/Reward/Soundtrack',"
            + "'m_carDescription':'GameOver/Reward/Car','m_retroModeDescription':'GameOver/Reward/RetroMode'},'AllGoalsPopup':{'m_popupAnimation':'GameOver/Goal','m_okTrigger':'GameOver/Ok',"
            + "'m_goldenTrophiesDescription':'GameOver/Goal/GoldenTrophies','m_proScoresDescription':'GameOver/Goal/ProScores','m_doneDescription':'GameOver/Goal/Done'}";
        yield return "Scene: RRScene";
        yield return Q("GameOver: GameOverView{'m_scene':{'PercentageCount':{'m_text':'GameOver/Completion','m_glowAnimation':'GameOver/Completion/Glow'},'SoundtrackGlassBox':{'m_glassAnimation':'GameOver/SoundtrackBox'},"
            + "'CarGlassBox':{'m_glassAnimation':'GameOver/CarBox'},'RetroModeGlassBox':{'m_glassAnimation':'GameOver/RetroModeBox'}," + popups + ",'NextButton':{'m_nextButtonAnimation':'GameOver/Next'}}} "
            + Context("PopupGeneric", "'ConfirmAction':'GameOver/Ok'", null, true));
        yield return "GameOver/Completion: Text";
        yield return "!GameOver/Completion/Glow: Animation";
        foreach (string box in new[] { "SoundtrackBox", "CarBox", "RetroModeBox" })
        {
            yield return "GameOver/" + box + ": Animation";
        }
        foreach (string popup in new[] { "Reward/Soundtrack", "Reward/Car", "Reward/RetroMode", "Goal/GoldenTrophies", "Goal/ProScores", "Goal/Done" })
        {
            yield return "GameOver/" + popup + ": Text{\"text\":\"" + popup.Substring(popup.IndexOf('/') + 1) + "\"}";
        }
        yield return "!GameOver/Reward: Animation";
        yield return "!GameOver/Goal: Animation";
        yield return Q("GameOver/Ok: EventTrigger UINavTriggerAction{'m_target':'GameOver/Ok'}");
        yield return Q("GameOver/Next: Animation LoadingAssist " + Context("ConfirmationModal", "'ConfirmAction':'GameOver/Next'", null, false));
        yield return Button("GameOver/Next", "'LoadingAssist.GoToMap'");
    }

    /// <summary>The cup's title (CongratulationsView), the car's sting; Return goes on to the map.</summary>
    private static IEnumerable<string> CongratulationsScene()
    {
        yield return "Scene: RRScene";
        yield return Q("Congratulations: Text CongratulationsView{'m_txtCupTitle':'Congratulations'} PlayCurrentCarModelSting LoadingAssist "
            + Context("PopupGeneric", "'ConfirmAction':'Congratulations'", null, true));
        yield return Button("Congratulations", "'LoadingAssist.GoToMap'");
    }

    private static IEnumerable<string> EasterEggScene()
    {
        yield return "Scene: RRScene";
    }
}
