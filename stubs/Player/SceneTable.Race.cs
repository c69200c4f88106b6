/*
 * The scene table's race scene (see SceneTable.cs): the managers that need inspector data, the
 * player's spline follower and car view, the visible track, and the in-race UI with its controllers,
 * the views and `_call_...` triggers the code finds by name under it. A race loads as the scene
 * named by its race id (the code resolves the race from the scene name); `game` is the same scene.
 */
using System.Collections.Generic;
using System.Linq;
using com.branevia.retroracers.model.item.game.race;
using UnityEngine;

public static partial class SceneTable
{
    /// <summary>HudView's text groups (field → object name prefix) and their Text members (member → suffix).</summary>
    private static readonly string[][] HUD_GROUPS =
    {
        new[] { "m_positionFields", "Position" }, new[] { "m_positionInfoFields", "PositionInfo" },
        new[] { "m_resultPositionFields", "ResultPosition" }, new[] { "m_podiumAnyPositionFields", "PodiumPosition" },
        new[] { "m_totalTimeFields", "Time" }, new[] { "m_bestLapTimeFields", "BestLap" },
        new[] { "m_lastLapTimeFields", "LastLap" }, new[] { "m_podiumTimeFields", "PodiumTime" },
        new[] { "m_podiumAnyTimeFields", "PodiumAnyTime" }, new[] { "m_result1stTimeFields", "Result1stTime" },
        new[] { "m_result2ndTimeFields", "Result2ndTime" }, new[] { "m_result3rdTimeFields", "Result3rdTime" },
        new[] { "m_resultAnyTimeFields", "ResultTime" },
    };

    private static IEnumerable<string> RaceScene()
    {
        yield return "Scene: RRScene";
        yield return "Race: RRApplication GlobalConfiguration{\"PropCollisionFuelLoss\":5,\"CarCollisionFuelLoss\":1} LevelManager SplineManager TrackManager";
        yield return "Race/Resources: ResourceMapper{\"m_carModelList\":\"CarModelDataList_asset\"}";
        yield return "Player: CurveSampler CurvePosition CurveSamplerToTrack EnemyVisibilityVerifier";
        yield return "Track: TrackView PropView";
        yield return "Car: PlayerCarTrackView";
        yield return "Camera: CameraMovementController";
        yield return "Music: AudioManager{\"m_classicTune\":\"Music/classic_tune\"}";
        yield return "Tutorial: TutorialController";

        // The HUD: its readouts, the gauges, and the triggers the HUD code calls.
        string hud = "UI/HudView";
        List<string> fields = new List<string>();
        foreach (string[] group in HUD_GROUPS)
        {
            bool position = group[1].Contains("Position");
            string[] members = position ? new[] { "txtPosition", "", "txtSuffix", "Suffix" } : new[] { "txtMinutes", "Min", "txtSeconds", "Sec", "txtMillis", "Ms" };
            List<string> pairs = new List<string>();
            for (int i = 0; i < members.Length; i += 2)
            {
                string path = hud + "/" + group[1] + members[i + 1];
                yield return path + ": Text";
                pairs.Add("\"" + members[i] + "\":\"" + path + "\"");
            }
            fields.Add("\"" + group[0] + "\":{" + string.Join(",", pairs) + "}");
        }
        yield return "UI: UIManager HudController SpeechController PauseController ConfirmationModalController ResultsRewardsController MinimapController";
        yield return hud + ": HudView{" + string.Join(",", fields) + ",\"m_txtSpeed\":\"UI/HudView/Speed\",\"m_txtUnitySpeed\":\"UI/HudView/SpeedUnit\""
            + ",\"m_txtLap\":\"UI/HudView/Lap\",\"m_fuelGauge\":\"UI/HudView/Fuel\",\"m_revCounter\":\"UI/HudView/Revs\",\"m_nitroCountList\":[\"UI/HudView/Nitro\"]"
            + ",\"m_321Animation\":\"UI/HudView/Countdown\"} " + Context("Gameplay", "\"CancelAction\":\"UI/HudView/PauseKey\",\"StartAction\":\"UI/HudView/PauseKey\"", true);
        yield return Button(hud + "/PauseKey", "'HudView.OnPauseClick'");
        yield return hud + "/Speed: Text";
        yield return hud + "/SpeedUnit: Text";
        yield return hud + "/Lap: Text";
        yield return hud + "/Nitro: Text";
        yield return hud + "/Fuel: Image{\"m_Type\":\"Filled\"}";
        yield return hud + "/Revs: Image{\"m_Type\":\"Filled\"}";
        yield return hud + "/Countdown: Animation";
        // Out of fuel: the arrows pick Retry or Map, Return presses it.
        yield return Q("!" + hud + "/OutOfFuel: Text{'text':'OUT OF FUEL'} " + Context("ResultsScreen", "", new[] { hud + "/OutOfFuel/Retry", hud + "/OutOfFuel/Map" }));
        yield return Pick(hud + "/OutOfFuel/Retry", "HudView.OnRetryClick", "RETRY");
        yield return Pick(hud + "/OutOfFuel/Map", "HudView.OnMapResultsClick", "MAP");
        yield return Trigger("UI/_call_countdown", hud + "/Countdown", "Play", "3-2-1");
        yield return Trigger("UI/_call_out_of_fuel", hud + "/OutOfFuel", "SetActive", "true");
        yield return hud + "/LapInfo: Animation";
        yield return Trigger("UI/_call_lastlap_positive", hud + "/LapInfo", "Play", "lastlap_positive");
        yield return Trigger("UI/_call_lastlap_neutral", hud + "/LapInfo", "Play", "lastlap_neutral");

        // The co-driver's bubbles, the pause menu (the arrows pick a row: left and right switch sound and effects off and on,
        // Return presses the others) with its controls screen (as the map's), and its confirmation.
        yield return "UI/SpeechView: SpeechView{\"m_leftSpeech\":\"UI/SpeechView/Left\",\"m_rightSpeech\":\"UI/SpeechView/Right\",\"m_txtLeft\":\"UI/SpeechView/Left/SpeechLeft\",\"m_txtRight\":\"UI/SpeechView/Right/SpeechRight\"}";
        yield return "!UI/SpeechView/Left: UIAnimationComponent";
        yield return "!UI/SpeechView/Right: UIAnimationComponent";
        yield return "UI/SpeechView/Left/SpeechLeft: Text";
        yield return "UI/SpeechView/Right/SpeechRight: Text";
        string[] rows = { "Sound", "Effects", "Controls", "Retry", "Quit" };
        yield return Q("!UI/PauseView: PauseView " + Context("PauseMenu", "'CancelAction':'UI/PauseView/ResumeKey'", rows.Select(r => "UI/PauseView/" + r)));
        foreach (string row in rows)
        {
            string path = "UI/PauseView/" + row;
            if (row == "Sound" || row == "Effects")
            {
                yield return Q(path + ": Text{'text':'" + row.ToUpper() + "'} UINavControl{'m_actionGroup':{'LeftAction':'" + path + "/Off','RightAction':'" + path + "/On'}}");
                yield return Button(path + "/Off", "'PauseView.OnToggle" + row + "Off'");
                yield return Button(path + "/On", "'PauseView.OnToggle" + row + "On'");
                continue;
            }
            yield return Pick(path, "PauseView.On" + row + "Click", row.ToUpper());
        }
        yield return Button("UI/PauseView/ResumeKey", "'PauseView.OnResumeClick'");
        yield return "UI/PauseView/Title: Text{\"text\":\"PAUSE\"}";
        string content = "UI/Controls/Scroll/Content/";
        yield return Q("!UI/Controls: InputSelectionView{'m_scrollRect':'UI/Controls/Scroll','m_toggleGroup':'UI/Controls','m_backButtonTrigger':'UI/Controls/Back'"
            + string.Concat(INPUTS.Select(i => ",'m_" + Field(i) + "InputToggle':'" + content + i + "'")) + "} ToggleGroup "
            + Context("ControlSelection", "'CancelAction':'UI/Controls/Back'", INPUTS.Select(i => content + i)));
        yield return "UI/Controls/Scroll: ScrollRect{\"m_Content\":\"UI/Controls/Scroll/Content\"}";
        yield return "UI/Controls/Scroll/Content: RectTransform";
        foreach (string input in INPUTS)
        {
            yield return Choice(content + input, "UI/Controls", null);
        }
        yield return Button("UI/Controls/Back", "['UI/Controls:GameObject.SetActive false','UINavContextManager.ChangeContext PauseMenu']");
        yield return "!UI/ConfirmationModal: ConfirmationModal{\"m_title\":\"UI/ConfirmationModal/Title\"} "
            + Context("ConfirmationModal", "\"ConfirmAction\":\"UI/ConfirmationModal/YesKey\",\"CancelAction\":\"UI/ConfirmationModal/NoKey\"", false);
        yield return Button("UI/ConfirmationModal/YesKey", "'ConfirmationModal.OnYesClick'");
        yield return Button("UI/ConfirmationModal/NoKey", "'ConfirmationModal.OnNoClick'");
        yield return "UI/ConfirmationModal/Title: Text";
        foreach (string line in ResultsLines())
        {
            yield return line;
        }
        yield return Q("!UI/EasterEggHeart: Text{'text':'<3'} LoadingAssist EventTrigger{'$on':{'PointerClick':'LoadingAssist.LoadBarryEasterEgg 0'}}");
    }

    /// <summary>
    /// The results and rewards: a board at a time, each with its navigation context (Return clicks its
    /// Next, the arrows pick a leave button, k shares, o logs in to Facebook); the leave buttons show
    /// with the last board. Offline the score list holds the player's row; logged in, the friends' times.
    /// </summary>
    private static IEnumerable<string> ResultsLines()
    {
        const string rr = "UI/ResultsAndRewards";
        // The friends' list holder comes first: awake before the view asks it for the race's list.
        yield return Q("!" + rr + ": FacebookScoreHolder{'FriendReference':'" + rr + "/Results/Friends/Row'} ResultsRewardsView{'m_totalNumberOfTokens':'" + rr + "/Tokens'} Animation");
        yield return rr + "/Tokens: Text";
        string[] leave = { rr + "/Leave/NextRace", rr + "/Leave/Map", rr + "/Leave/Retry" };
        string[][] boards =
        {
            new[] { "Results", "ResultsComponent", "ResultsScreen", "'m_txtPosition':'~Place','m_txtPositionSuffix':'~PlaceSuffix','m_txtTime':'~RaceTime','m_txtLeaderboardHeader':'~Track','m_scoreTemplate':'~Scores/Row',",
                "Place", "PlaceSuffix", "RaceTime", "Track" },
            new[] { "Rewards", "RewardsComponent", "RewardsScreen", "'m_txtCoinPlusValue':'~Gain','m_txtPosition':'~Place','m_goProScore':'~ProScore','m_goNewRecord':'~NewRecord','m_positionElement':'~PositionTokens','m_coinsElement':'~Coins','m_fuelElement':'~FuelLeft','m_totalElement':'~Total',",
                "Gain", "Place", "ProScore{'text':'PRO SCORE'}", "NewRecord{'text':'NEW RECORD'}" },
            new[] { "CarRewards", "CarRewardsComponent", "CarUnlockedScreen", "'m_txtCarName':'~NewCar',", "NewCar" },
            new[] { "UpgradeRewards", "UpgradeRewardsComponent", "UpgradeUnlockedScreen", "'m_txtUpgrades':['~Upgrade0','~Upgrade1','~Upgrade2'],'m_goInstalled':'~Installed',", "Installed{'text':'INSTALLED'}" },
        };
        foreach (string[] board in boards)
        {
            string path = rr + "/" + board[0];
            bool last = board[0] == "UpgradeRewards";
            yield return Q(path + ": " + board[1] + "{" + board[3].Replace("~", path + "/") + (last ? "" : "'m_goNextButton':'" + path + "/Next',")
                + "'m_goLeaveButtons':'" + rr + "/Leave'} " + Context(board[2], (last ? "" : "'ConfirmAction':'" + path + "/Next',") + "'ExtraAction':'" + rr + "/Share'"
                + (board[0] == "Results" ? ",'OptionAction':'" + path + "/Scores/Login'" : ""), last ? new[] { path + "/Upgrade0", path + "/Upgrade1", path + "/Upgrade2" }.Concat(leave) : leave));
            if (!last)
            {
                yield return Button(path + "/Next", "'" + board[1] + ".OnNextClick'") + Q(" Text{'text':'NEXT'}");
            }
            foreach (string text in board.Skip(4))
            {
                yield return Q(path + "/" + (text.Contains("{") ? text.Insert(text.IndexOf('{'), ": Text") : text + ": Text"));
            }
        }

        // The rewards' counters, the upgrades to pick, the score lists, the share and leave buttons.
        foreach (string[] element in new[] { new[] { "PositionTokens", "sfx_ui_positionpoints_shine" }, new[] { "Coins", "sfx_ui_trackcoinscaught_shine" }, new[] { "FuelLeft", "" }, new[] { "Total", "sfx_ui_positionpoints_shine" } })
        {
            string path = rr + "/Rewards/" + element[0];
            yield return Q(path + ": Text " + (element[0] == "FuelLeft" ? "FuelRewardsElement" : "RewardsElement") + "{'m_txtEarnedAmount':'" + path + "','m_txtTotalAmount':'" + path + "Of','m_incrementSound':'sfx_ui_positionpoints','m_totalEarnedSound':'" + element[1] + "'}");
            yield return path + "Of: Text";
        }
        for (int i = 0; i < 3; i++)
        {
            yield return Pick(rr + "/UpgradeRewards/Upgrade" + i, "UpgradeRewardsComponent.OnInstallClick " + i, "");
        }
        yield return rr + "/Results/Scores: FacebookDependencyComponent";
        yield return "!" + rr + "/Results/Scores/Row: FacebookScoreComponent";
        yield return Button(rr + "/Results/Scores/Login", "'ResultsRewardsView.OnFacebookClick'") + Q(" Text{'text':'FACEBOOK'}");
        yield return Q(rr + "/Results/Friends: FacebookDependencyComponent{'m_showWhenLoggedIn':true,'m_activateOnLogin':true}");
        yield return "!" + rr + "/Results/Friends/Row: FacebookScoreComponent";
        yield return rr + "/Results/Friends/Loading: Text{\"text\":\"loading\"} TextLocalize FacebookLoadingComponent";
        yield return Button(rr + "/Share", "'ResultsRewardsView.OnShareClick'") + Q(" Text{'text':'SHARE'}");
        yield return Trigger("UI/_call_results_after_share", rr, "Play", "share_out");
        yield return rr + "/Leave: RectTransform";
        yield return Pick(leave[0], "HudView.OnNextResultsClick", "NEXT RACE");
        yield return Pick(leave[1], "HudView.OnMapResultsClick", "MAP");
        yield return Pick(leave[2], "HudView.OnRetryClick", "RETRY");
    }

    /// <summary>A labelled button of a context's controls: Return on it (or a click) runs p_handler.</summary>
    private static string Pick(string p_path, string p_handler, string p_label)
    {
        return Q(p_path + ": Text{'text':'" + p_label + "'} EventTrigger{'$on':{'PointerClick':'" + p_handler + "'}} UINavControlTrigger{'m_targetEventTrigger':'" + p_path + "','m_eventsToTriggerOnCofirm':['PointerClick']}");
    }

    /// <summary>A view's keyboard navigation context and its default actions (JSON by key).</summary>
    private static string Context(string p_id, string p_actions, bool p_activateOnStart)
    {
        return "Branevia.HorizonChase.UINavigation.Context.UINavContext{\"m_id\":\"" + p_id + "\",\"m_activateOnStart\":"
            + (p_activateOnStart ? "true" : "false") + ",\"m_defaultActions\":{" + p_actions + "}}";
    }

    /// <summary>A trigger (such as the `_call_...` ones) whose click calls p_method(p_argument) on the object at p_target.</summary>
    private static string Trigger(string p_path, string p_target, string p_method, string p_argument)
    {
        return p_path + ": UnityEngine.EventSystems.EventTrigger{\"m_Delegates\":[{\"callback\":{\"m_PersistentCalls\":[{\"m_Target\":\"" + p_target
            + "\",\"m_MethodName\":\"" + p_method + "\",\"m_Argument\":\"" + p_argument + "\"}]}}]}";
    }

    /// <summary>A scene named after a race id is the race scene (set up with the table's other statics, before Register).</summary>
    private static readonly bool s_raceScenes = RegisterRaceScenes();

    private static bool RegisterRaceScenes()
    {
        Runtime.SceneResolver = p_name => GameItemContainer.Instance.GetGameItem<Race>(p_name) != null ? () => Build(RaceScene()) : null;
        return true;
    }
}
