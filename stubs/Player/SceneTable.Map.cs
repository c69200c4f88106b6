/*
 * The scene table's map scene (see SceneTable.cs), built from the game's catalogue where it follows
 * it: the carousel's cup pages (one a cup, named by its id, holding a button a city), the race
 * selection panels (one a city size, a card a race), the race UI data cache, the free cities of the
 * full-game offer (those of the cups that cost no tokens). Around them: the popup, car selection,
 * options with their control scheme, speed unit, language, Facebook and reset, the full-game offer
 * and the gamepad prompt, each with its navigation context; each race card's friends' times, shown
 * while logged in to Facebook for the selected card; the HUD's Google Play buttons. The triggers
 * are the buttons that navigation clicks.
 */
using System.Collections.Generic;
using System.Linq;
using com.branevia.retroracers.model.item.game.city;
using com.branevia.retroracers.model.item.game.cup;
using com.branevia.retroracers.model.item.game.race;

public static partial class SceneTable
{
    private static readonly string[] LANGUAGES = { "English", "Portuguese", "French", "Spanish", "German", "Italian", "Japanese", "ChineseSimplified", "ChineseTraditional" };
    private static readonly string[] INPUTS = { "Classic1", "Classic2", "AutoAccel1", "AutoAccel2", "AutoAccel3", "Tilt1", "Tilt2", "Controller" };

    private static IEnumerable<string> MapScene()
    {
        GameItemContainer items = GameItemContainer.Instance;
        List<Cup> cups = items.GetItemsOfType<Cup>();
        List<City> cities = items.GetItemsOfType<City>();
        IEnumerable<string> free = cups.Where(c => c.TokenCost == 0).SelectMany(c => c.CityIds);
        yield return "Scene: RRScene";
        yield return Q("Map: RRMap{'RaceUIDataCache':" + List(items.GetItemsOfType<Race>().Select(r => "RaceUIData/" + r.ItemId + "_ui")) + "}");
        yield return "Map/Resources: ResourceMapper";
        yield return Q("Map/UIInit: UIInitializationHelper{'m_panels':['Options']}");
        yield return Q("Map/F2P: F2PManager{'m_freeCups':" + List(cups.Where(c => c.TokenCost == 0).Select(c => c.ItemId)) + ",'m_freeCities':" + List(free)
            + ",'m_freeRaces':" + List(items.GetItemsOfType<Race>().Where(r => free.Contains(r.CityId)).Select(r => r.ItemId)) + ",'m_callTrigger':'Map/F2P/ShowUnlock'}");
        yield return Q("Map/F2P/ShowUnlock: EventTrigger{'$on':{'PointerClick':['UnlockPopup:GameObject.SetActive true','UINavContextManager.ChangeContext UnlockPopup']}}");
        yield return "Environment: EnvironmentManager";
        // The HUD's Google Play screens and the Facebook button: the bumpers (I, P) and the extra button (K).
        yield return "Hud: MapHudView";
        yield return Button("Hud/Leaderboards", "'MapHudView.ShowLeaderboards'");
        yield return Button("Hud/Achievements", "'MapHudView.ShowAchievements'");

        // The popup: Return clicks its Ok or Yes button, Escape its No.
        yield return Q("Popup: ModalManager{'m_modalView':{'Root':'Popup/Root','Title':'Popup/Root/Title','Description':'Popup/Root/Description','Animation':'Popup/Root',"
            + "'OkRoot':'Popup/Root/Ok','OkTrigger':'Popup/Root/Ok','YesRoot':'Popup/Root/Yes','YesTrigger':'Popup/Root/Yes','NoRoot':'Popup/Root/No','NoTrigger':'Popup/Root/No'}} "
            + Context("PopupGeneric", "'ConfirmAction':'Popup/Confirm','CancelAction':'Popup/Root/No'"));
        yield return "!Popup/Root: Animation";
        yield return "Popup/Root/Title: Text";
        yield return "Popup/Root/Description: Text";
        yield return Q("Popup/Root/Ok: EventTrigger " + TriggerAction("Popup/Root/Ok"));
        yield return Q("!Popup/Root/Yes: EventTrigger " + TriggerAction("Popup/Root/Yes"));
        yield return Q("!Popup/Root/No: EventTrigger " + TriggerAction("Popup/Root/No"));
        yield return Q("Popup/Confirm: UINavActionComposite{'m_actions':['Popup/Root/Ok','Popup/Root/Yes']}");

        // The world map: the carousel of cup pages and its transition animator.
        yield return Q("WorldMap: WorldMapView{'m_raceSelectionView':'RaceSelection','m_mapNavContext':'WorldMap','m_title':'WorldMap/Title/CupTitle','m_completion':'WorldMap/Title/CupCompletion',"
            + "'m_tokenCount':'WorldMap/Tokens','m_txtTokensToUnlockCup':'WorldMap/Blocked/TokenCost','m_snap':'WorldMap/Carousel','m_buttonActivator':'WorldMap/Carousel',"
            + "'m_mapAnimator':'WorldMap/Transition','m_goPopUpBlocked':'WorldMap/Blocked','m_uiPopUpBlocked':'WorldMap/Blocked','m_goTitle':'WorldMap/Title','m_uiTitle':'WorldMap/Title',"
            + "'m_prevCupAction':'WorldMap/PrevCup','m_nextCupAction':'WorldMap/NextCup'} " + Context("WorldMap", "'OptionAction':'WorldMap/OptionsButton','ExtraAction':'WorldMap/FacebookButton','LeftBumperAction':'Hud/Leaderboards','RightBumperAction':'Hud/Achievements'", null, true));
        yield return "WorldMap/Title: UIAnimationComponent";
        yield return "WorldMap/Title/CupTitle: Text";
        yield return "WorldMap/Title/CupCompletion: Text";
        yield return "WorldMap/Tokens: Text";
        yield return "!WorldMap/Blocked: UIAnimationComponent";
        yield return "WorldMap/Blocked/TokenCost: Text";
        yield return Q("WorldMap/Transition: Animator{'m_Controller':'Animators/WorldMap'} MapTransitionAnimatorEventListener");
        yield return Button("WorldMap/PrevCup", "'ScrollRectSnap.SnapLeft'");
        yield return Button("WorldMap/NextCup", "'ScrollRectSnap.SnapRight'");
        yield return Button("WorldMap/FacebookButton", "'WorldMapView.OnFacebookClick'");
        yield return Button("WorldMap/OptionsButton", "['Options:GameObject.SetActive true','UINavContextManager.ChangeContext Options']");
        yield return "WorldMap/Carousel/Content: RectTransform";
        yield return Q("WorldMap/Carousel: ScrollRect{'m_Content':'WorldMap/Carousel/Content'} ScrollRectSnap{'m_snapTargets':["
            + string.Join(",", cups.Select((c, i) => "{'Name':'" + c.ItemId + "','Position':{'x':" + (-500 * i) + ",'y':0},'Content':'WorldMap/Carousel/Content/" + c.ItemId + "'}"))
            + "],'m_snapSpeed':1000,'$on':{'m_onSnapEnter':'WorldMapView.OnSnapEnter','m_onSnapExit':'WorldMapView.OnSnapExit'}} CityButtonActivator{'m_snap':'WorldMap/Carousel'}");
        foreach (Cup cup in cups)
        {
            yield return "WorldMap/Carousel/Content/" + cup.ItemId + ": RectTransform";
            for (int i = 0; i < cup.CityIds.Count; i++)
            {
                string path = "WorldMap/Carousel/Content/" + cup.ItemId + "/" + cup.CityIds[i];
                yield return Q(path + ": EventTrigger{'$on':{'PointerClick':'CityButtonComponent.OnCityClick'}} " + TriggerAction(path) + " UINavControl CityHighlightsHelper CityButtonComponent{'m_cityNumber':" + i
                    + string.Concat(new[] { "m_threeRaces", "m_twoRaces", "m_bonus" }.Select(g => ",'" + g + "':{'NavControl':'" + path + "'}"))
                    + ",'m_highlights':'" + path + "','m_goLocked':'" + path + "/Locked','m_txtTokenCost':'" + path + "/Locked/TokenCost','m_txtCompletion':'" + path + "/Completion','m_actionGroupOverride':{'ConfirmAction':'" + path + "'}}");
                yield return path + "/Locked/TokenCost: Text";
                yield return path + "/Completion: Text";
            }
        }

        // Race selection: a panel a city size (0 the tutorial city, 1 a bonus city, else its race count), a card a race.
        yield return "!RaceSelection: Animation RaceSelectionView RaceSelectionController";
        foreach (int size in cities.Select(c => c.NumberOfRaces == 1 && !c.IsBonus ? 0 : c.NumberOfRaces).Distinct().OrderBy(s => s))
        {
            string panel = "RaceSelection/Tracks" + size;
            string[] cards = Enumerable.Range(1, System.Math.Max(size, 1)).Select(n => panel + "/Card" + n).ToArray();
            yield return Q(panel + ": ToggleGroup RaceSelectionComponent{'m_toggleGroup':'" + panel + "'} " + Context(new[] { "RaceSelectionTutorial", "RaceSelectionBonus", "RaceSelection2", "RaceSelection3" }[size],
                "'ConfirmAction':'RaceSelection/Go','CancelAction':'RaceSelection/Back'", cards.Select(c => c + "/Race")));
            foreach (string card in cards)
            {
                string friends = card + "/Race/Friends";
                string bound = "'Parent':'" + card + "/Race','NavControl':'" + card + "/Race','FacebookInfo':{'Root':'" + friends + "','ScoreHolder':'" + friends + "'}";
                yield return Q(card + (size == 1 ? ": BonusRaceComponent{'m_info':{" : ": NormalRaceComponent{'m_unlockedButton':{") + bound + "}}");
                yield return Q(card + "/Race: RectTransform Toggle{'m_Group':'" + panel + "','$on':{'onValueChanged':'RaceToggleHelper.OnToggle'}} UINavControlToggle{'m_toggle':'" + card + "/Race','m_consumeConfirmEvent':false}"
                    + " RaceToggleHelper{'Target':'" + friends + "'}");
                yield return Q(friends + ": FacebookDependencyComponent{'m_showWhenLoggedIn':true} FacebookScoreHolder{'FriendReference':'" + friends + "/Row'}");
                yield return "!" + friends + "/Row: FacebookScoreComponent";
                yield return friends + "/Loading: FacebookLoadingComponent";
            }
        }
        yield return Button("RaceSelection/Go", "['CarSelection:GameObject.SetActive true','UINavContextManager.ChangeContext CarSelection']");
        yield return Button("RaceSelection/Back", "['RaceSelection:GameObject.SetActive false','WorldMapView.ActivateNavContext']");

        // Car selection: left and right step through the cars, Return starts the race.
        yield return Q("!CarSelection: CarSelectionView{'m_txtCarName':'CarSelection/CarName','m_stats':['CarSelection/TopSpeed','CarSelection/Acceleration','CarSelection/Handling','CarSelection/Tank'],'m_sting':'CarSelection'} PlayCurrentCarModelSting "
            + Context("CarSelection", "'LeftAction':'CarSelection/Previous','RightAction':'CarSelection/Next','ConfirmAction':'CarSelection/Race','CancelAction':'CarSelection/Back'"));
        yield return "CarSelection/CarName: Text";
        yield return Q("CarSelection/TopSpeed: Text MaxSpeedCarStatsElement{'m_txtInfo':'CarSelection/TopSpeed'}");
        yield return Q("CarSelection/Acceleration: Text CarStatsElement{'m_stat':'CarAcceleration','m_txtInfo':'CarSelection/Acceleration'}");
        yield return Q("CarSelection/Handling: Text CarStatsElement{'m_stat':'Steering','m_txtInfo':'CarSelection/Handling'}");
        yield return Q("CarSelection/Tank: Text CarStatsElement{'m_stat':'MaxFuel','m_txtInfo':'CarSelection/Tank'}");
        yield return "CarSelection/Next: UINavCarSelNextAction";
        yield return Button("CarSelection/Previous", "'CarSelectionView.TriggerArrowLeft'");
        yield return Button("CarSelection/Race", "'WorldMapView.OnRaceClick'");
        yield return Button("CarSelection/Back", "['CarSelection:GameObject.SetActive false','UINavContextManager.RevertContext']");

        // Options: a row a setting (left off, right on; the secret ones once unlocked), then the screens for controls, speed unit and language.
        // The panel is shown as the map loads, so that it takes its first enable then; the map's UI helper hides it.
        string[] settings = { "Music", "SFX", "Speech", "Secret/ClassicTune", "Secret/RetroMode" };
        string[] screens = { "Controls", "Units", "Language" };
        yield return Q("Options: OptionsView{'m_secretBar':'Options/Secret','m_facebookConnectButton':'Options/Facebook/Connect','m_facebookDisconnectButton':'Options/Facebook/Disconnect','m_classicTuneButton':'Options/Secret/ClassicTune','m_retroModeButton':'Options/Secret/RetroMode'"
            + string.Concat(settings.Select(s => ",'m_" + Setting(s) + "OnTrigger':'Options/" + s + "/On','m_" + Setting(s) + "OffTrigger':'Options/" + s + "/Off'"))
            + "} " + Context("Options", "'CancelAction':'Options/Back'", settings.Select(s => "Options/" + s).Concat(screens.Select(s => "Options/" + s + "Button")).Append("Options/Facebook").Append("Options/Reset")));
        yield return "!Options/Secret: RectTransform";
        foreach (string setting in settings)
        {
            string path = "Options/" + setting;
            bool on = !setting.StartsWith("Secret");
            yield return Q(path + ": Toggle{'m_IsOn':" + on.ToString().ToLower() + ",'$on':{'onValueChanged':['OptionsView.On" + setting.Replace("Secret/", "") + "Change','ToggleHighlightHelper.SetState']}} UIAnimationComponent"
                + " ToggleHighlightHelper{'IconOnGO':'" + path + "/On','IconOffGO':'" + path + "/Off'} UINavControl{'m_actionGroup':{'LeftAction':'" + path + "/Off','RightAction':'" + path + "/On'}}");
            yield return Q((on ? "" : "!") + path + "/On: EventTrigger{'$on':{'PointerClick':'" + path + ":Toggle.set_isOn false'}} UINavSetToggleAction{'m_toggle':'" + path + "','m_value':true}");
            yield return Q((on ? "!" : "") + path + "/Off: EventTrigger{'$on':{'PointerClick':'" + path + ":Toggle.set_isOn true'}} UINavSetToggleAction{'m_toggle':'" + path + "','m_value':false}");
        }
        yield return Button("Options/Back", "['Options:GameObject.SetActive false','WorldMapView.ActivateNavContext']");
        // The Facebook row: Return presses whichever of connect and disconnect is shown (logged out at first).
        yield return Q("Options/Facebook: UINavControl{'m_actionGroup':{'ConfirmAction':'Options/Facebook'}} UINavActionComposite{'m_actions':['Options/Facebook/Connect','Options/Facebook/Disconnect']}");
        yield return Button("Options/Facebook/Connect", "'OptionsView.OnFacebookConnectPressed'");
        yield return "!" + Button("Options/Facebook/Disconnect", "'OptionsView.OnFacebookDisconnectPressed'");
        // The last row resets the progress.
        yield return Q("Options/Reset: EventTrigger{'$on':{'PointerClick':'WorldMapView.OnResetDataClick'}} UINavControlTrigger{'m_targetEventTrigger':'Options/Reset','m_eventsToTriggerOnCofirm':['PointerClick']}");
        foreach (string screen in screens)
        {
            string context = new[] { "ControlSelection", "UnitSelection", "LanguageSelection" }[System.Array.IndexOf(screens, screen)];
            yield return Q("Options/" + screen + "Button: EventTrigger{'$on':{'PointerClick':'UINavContextManager.ChangeContext " + context + "'}} UINavControlTrigger{'m_targetEventTrigger':'Options/" + screen + "Button','m_eventsToTriggerOnCofirm':['PointerClick']}");
            yield return Button("Options/" + screen + "/Back", screen == "Language" ? "['LanguageView.OnButtonBack','UINavContextManager.ChangeContext Options']" : "'UINavContextManager.ChangeContext Options'");
        }
        yield return Q("Options/Controls: InputSelectionView{'m_scrollRect':'Options/Controls/List','m_toggleGroup':'Options/Controls','m_backButtonTrigger':'Options/Controls/Back'"
            + string.Concat(INPUTS.Select(i => ",'m_" + Field(i) + "InputToggle':'Options/Controls/List/Content/" + i + "'")) + "} ToggleGroup "
            + Context("ControlSelection", "'CancelAction':'Options/Controls/Back'", INPUTS.Select(i => "Options/Controls/List/Content/" + i)));
        yield return Q("Options/Controls/List: ScrollRect{'m_Content':'Options/Controls/List/Content'}");
        yield return "Options/Controls/List/Content: RectTransform";
        foreach (string input in INPUTS)
        {
            yield return Choice("Options/Controls/List/Content/" + input, "Options/Controls", null);
        }
        yield return Q("Options/Units: UnitSelectionView{'m_kilometersPerHour':'Options/Units/KilometersPerHour','m_milesPerHour':'Options/Units/MilesPerHour'} ToggleGroup "
            + Context("UnitSelection", "'CancelAction':'Options/Units/Back'", new[] { "Options/Units/KilometersPerHour", "Options/Units/MilesPerHour" }));
        yield return Choice("Options/Units/KilometersPerHour", "Options/Units", "UnitSelectionView.OnKilometersPerHourChange");
        yield return Choice("Options/Units/MilesPerHour", "Options/Units", "UnitSelectionView.OnMilesPerHourChange");
        yield return Q("Options/Language: LanguageView{'m_navContext':'Options/Language'" + string.Concat(LANGUAGES.Select(l => ",'m_" + Field(l) + "':'Options/Language/" + l + "'")) + "} ToggleGroup "
            + Context("LanguageSelection", "'CancelAction':'Options/Language/Back'", LANGUAGES.Select(l => "Options/Language/" + l)));
        foreach (string language in LANGUAGES)
        {
            yield return Choice("Options/Language/" + language, "Options/Language", "LanguageView.On" + language + "Change");
        }

        // The full-game offer F2PManager opens for a city outside the free game: Return buys, Escape closes.
        yield return Q("!UnlockPopup: UnlockPopupView " + Context("UnlockPopup", "'ConfirmAction':'UnlockPopup/Buy','CancelAction':'UnlockPopup/Close'"));
        yield return Button("UnlockPopup/Buy", "['UnlockPopupView.OnBuyClick','UnlockPopup:GameObject.SetActive false','WorldMapView.ActivateNavContext']");
        yield return Button("UnlockPopup/Close", "['UnlockPopup:GameObject.SetActive false','WorldMapView.ActivateNavContext']");

        // The gamepad prompt and its "connecting" popup, shown and hidden through its call triggers.
        yield return "Gamepad: GamepadModalView";
        yield return "!Gamepad/Connecting: RectTransform";
        yield return Q("Gamepad/_call_in_connecting_to_gamepad: EventTrigger{'$on':{'PointerClick':'Gamepad/Connecting:GameObject.SetActive true'}}");
        yield return Q("Gamepad/_call_out_connecting_to_gamepad: EventTrigger{'$on':{'PointerClick':'Gamepad/Connecting:GameObject.SetActive false'}}");
    }

    private static string Q(string p_line)
    {
        return p_line.Replace('\'', '"');
    }

    private static string List(IEnumerable<string> p_items)
    {
        return "[" + string.Join(",", p_items.Select(i => "'" + i + "'")) + "]";
    }

    private static string Field(string p_name)
    {
        return char.ToLower(p_name[0]) + p_name.Substring(1);
    }

    // The name OptionsView's trigger fields give a setting row.
    private static string Setting(string p_row)
    {
        string name = p_row.Replace("Secret/", "");
        return name == "SFX" ? name : Field(name);
    }

    // A navigation context: its id, default actions, controls (one line) and whether it starts active.
    private static string Context(string p_id, string p_actions, IEnumerable<string> p_controls = null, bool p_onStart = false)
    {
        return "UINavContext{'m_id':'" + p_id + "','m_activateOnStart':" + p_onStart.ToString().ToLower() + ",'m_defaultActions':{" + p_actions + "}"
            + (p_controls == null ? "" : ",'m_controls':" + List(p_controls)) + "}";
    }

    private static string TriggerAction(string p_path)
    {
        return "UINavTriggerAction{'m_target':'" + p_path + "'}";
    }

    // A button that navigation clicks: its trigger runs the handlers.
    private static string Button(string p_path, string p_handlers)
    {
        return Q(p_path + ": EventTrigger{'$on':{'PointerClick':" + p_handlers + "}} " + TriggerAction(p_path));
    }

    // A toggle of a one-choice list: moving onto it picks it.
    private static string Choice(string p_path, string p_group, string p_handler)
    {
        return Q(p_path + ": Toggle{'m_Group':'" + p_group + "'" + (p_handler == null ? "" : ",'$on':{'onValueChanged':'" + p_handler + "'}") + "} UINavControlToggle{'m_toggle':'" + p_path + "'}");
    }
}
