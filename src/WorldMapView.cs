/*
 * Drives the world map screen: a snapping carousel of cups, where the shown cup gets a localized
 * title, a completion percentage and a two-column navigation grid of city buttons. Start snaps to
 * the last played cup, then either shows the last unlocked cup at once or queues a modal whose
 * callback runs an animated reveal. That reveal waits on an animator event before setting up the
 * cup and acknowledging the modal. OnSnapEnter and OnSnapExit, called for each carousel target,
 * show either the cup's title or a locked-cup popup with its token cost. Bonus-city and tutorial
 * popups are queued through ModalManager, and their actions write flags back to the user profile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Branevia.DoctorAudio;
using Branevia.HorizonChase.UINavigation.Context;
using Branevia.HorizonChase.UINavigation.UIAction;
using com.branevia.platform;
using com.branevia.platform.model.unityobject;
using com.branevia.retroracers.model.item.game.city;
using com.branevia.retroracers.model.item.game.cup;
using com.branevia.retroracers.model.item.game.quest;
using com.branevia.retroracers.model.item.game.race;
using com.branevia.retroracers.model.item.player;
using com.branevia.retroracers.model.item.player.city;
using UnityEngine;
using UnityEngine.Events;
using Debug = UnityEngine.Debug;
using Text = UnityEngine.UI.Text;


public class WorldMapView : MonoBehaviour
{
    private const string s_cupUnlockedKey = "cup_unlocked";
    private const string s_bonusUnlockedKey = "bonus_unlocked";
    private const string s_tutorialRaceFinishedTitleKey = "tutorialpopup_finished_tutorial_race_title";
    private const string s_tutorialRaceFinishedKey = "tutorialpopup_finished_tutorial_race";
    private const string s_tutorialUnlockedBonusTitleKey = "tutorialpopup_unlocked_bonus_title";
    private const string s_tutorialUnlockedBonusKey = "tutorialpopup_unlocked_bonus";
    private const string s_tutorialBonusPurposeTitleKey = "tutorialpopup_bonus_purpose_title";
    private const string s_tutorialBonusPurposeKey = "tutorialpopup_bonus_purpose";
    private const string s_tutorialGoldCityTitleKey = "tutorialpopup_gold_city_title";
    private const string s_tutorialGoldCityKey = "tutorialpopup_gold_city";

    /// <summary>
    /// Animator parameter hashes are computed once and shared by all instances, so later SetInteger
    /// and SetTrigger calls skip string hashing.
    /// </summary>
    private static int s_cupNumberHash = Animator.StringToHash("Cup Number");
    private static int s_instantTransitionHash = Animator.StringToHash("Instant Transition");
    private static int s_animatedTransitionHash = Animator.StringToHash("Animated Transition");

    private MapTransitionAnimatorEventListener m_transitionEventListener;
    /// <summary>
    /// Cached in Awake so the same delegate instance is added to and removed from the listener's
    /// event; a fresh lambda at removal would not match the one that was added.
    /// </summary>
    private UnityAction m_onFinishedTransition;
    private Transform m_currentCup;
    /// <summary>
    /// Set by the animator listener callback and polled by AnimatedTransitionCR; reset to false
    /// before and after each reveal.
    /// </summary>
    private bool m_hasFinishedTransition;
    /// <summary>
    /// Index of the previously entered cup, updated at the end of OnSnapEnter; SetupCityButtons
    /// compares it with m_currentCupIndex to tell which way the carousel moved.
    /// </summary>
    private int m_lastCupIndex;
    private int m_currentCupIndex;

    /// <remarks>
    /// We cache them to avoid getting them every time we cache the cup and each time the transition carousel
    /// calls the method to get the content of an unloaded cup.
    /// </remarks>
    private List<CityButtonComponent> m_cachedCityButtons;


    [Space(10)]
    [SerializeField]
    private RaceSelectionView m_raceSelectionView;
    [SerializeField]
    [Space(10)]
    private UINavContext m_mapNavContext;
    [SerializeField]
    private Text m_title;
    [SerializeField]
    private Text m_completion;
    [SerializeField]
    private Text m_tokenCount;
    [SerializeField]
    private Text m_txtTokensToUnlockCup;
    [SerializeField]
    private ScrollRectSnap m_snap;
    [SerializeField]
    private CityButtonActivator m_buttonActivator;
    [SerializeField]
    private Animator m_mapAnimator;
    [SerializeField]
    private GameObject m_goPopUpBlocked;
    [SerializeField]
    private UIAnimationComponent m_uiPopUpBlocked;
    [SerializeField]
    private GameObject m_goTitle;
    [SerializeField]
    private UIAnimationComponent m_uiTitle;
    [SerializeField]
    private UINavAction m_prevCupAction;
    [SerializeField]
    private UINavAction m_nextCupAction;
    [SerializeField]
    private int m_numberOfTokensToSimulate;
    [SerializeField]
    private bool m_simulate;




    /// <summary>
    /// Gets the race selection UI component.
    /// </summary>
    /// <value>
    /// The race selection.
    /// </value>
    public RaceSelectionView RaceSelection { get { return m_raceSelectionView; } }

    /// <summary>
    /// Gets the snap component.
    /// </summary>
    /// <value>
    /// The snapper.
    /// </value>
    public ScrollRectSnap Snapper { get { return m_snap; } }



    #region Unity Methods

    private void Awake()
    {
        // The listener must sit on this object or one of its children; StartAnimatedTransition
        // subscribes to it without a null check.
        m_transitionEventListener = GetComponentInChildren<MapTransitionAnimatorEventListener>();
        m_onFinishedTransition = () => m_hasFinishedTransition = true;
        m_cachedCityButtons = new List<CityButtonComponent>();
    }

    private void Start()
    {
        // We need to know what the user's last played cup is, and what's the last cup they've unlocked
        var lastPlayedCupId = UserProfilePersistence.Instance.UserProfile.LastPlayedCup;
        var lastPlayedCup = GameItemContainer.Instance.GetGameItem<Cup>(lastPlayedCupId);

        var lastUnlockedCupId = UserProfilePersistence.Instance.UserProfile.LastUnlockedCup;
        var lastUnlockedCup = GameItemContainer.Instance.GetGameItem<Cup>(lastUnlockedCupId);

        // We'll also need to know if the player has seen the cup unlock animation
        // Null profiles have no "seen animation" value. But, we can force it to be true
        // because if the current played cup is found to be brand new, it'll be updated
        // because of a game progress change. We couldn't otherwise use a default value of
        // true because then new cup unlocks would never get animated (e.g., new profiles).
        var hasSeenUnlockAnimation = UserProfilePersistence.Instance.UserProfile.HasSeenUnlockAnimation;

        // The modal system is activated before any AddModal call made later in Start and in the
        // Check methods.
        ModalManager.ActivateSystem();
        // The carousel jumps to the last played cup without scrolling. The unlock animation below
        // targets the last unlocked cup, which may be a different one.
        SnapMapToCup(lastPlayedCup);
        // hasSeenUnlockAnimation is passed as p_instant: a profile that has already seen the
        // animation gets the instant transition, while any other profile gets a queued unlock
        // modal and the animated reveal.
        PlayCupAnimation(lastUnlockedCup, hasSeenUnlockAnimation);
        PlayerItemValidator.Validate(true);

        // Keeps the token label in sync with later changes; the direct call right after fills it
        // with the current value.
        UserProfilePersistence.Instance.OnNumberOfTokensChange += SetTokenCount;
        SetTokenCount(UserProfilePersistence.Instance.UserProfile.NumberOfTokens);

        CheckBonusUnlockMessages();
        CheckTutorialMessages();
    }

    private void OnDestroy()
    {
        // Removes the handler added in Start so the persistence object keeps no reference to this
        // destroyed view.
        UserProfilePersistence.Instance.OnNumberOfTokensChange -= SetTokenCount;
        RaceConditionsMapping.CleanUp();
    }

    #endregion

    /// <summary>
    /// Queues one normal-priority modal for each player city whose game city is a bonus city and
    /// whose popup has not been seen yet.
    /// </summary>
    private void CheckBonusUnlockMessages()
    {
        var playerCities = com.branevia.platform.PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerCity>();
        for (int i = 0; i < playerCities.Count; ++i)
        {
            var city = GameItemContainer.Instance.GetGameItem<City>(playerCities[i].BaseGameItemId);
            // Declared inside the loop so that each yes-action closure captures its own city, not
            // the last one.
            var playerCity = playerCities[i];
            if (city.IsBonus && !playerCities[i].IsBonusAndSeenPopup)
            {
                var bonusCup = GameItemContainer.Instance.GetGameItem<Cup>(city.CupId);

                // Confirming sets the seen flag on the player city and saves the whole profile, so
                // the popup is not queued on later visits.
                UnityAction yesAction = () =>
                {
                    playerCity.IsBonusAndSeenPopup = true;
                    UserProfilePersistence.Instance.Save(UserProfilePersistence.Instance.UserProfile);
                };

                var title = TextLocalization.Localize(s_bonusUnlockedKey);
                // The message key is the base key plus the city id from its first underscore on;
                // for example, id "city_07" gives "bonus_unlocked_07". The id must contain an
                // underscore, since IndexOf returning -1 would make Substring throw.
                var message = TextLocalization.Localize(s_bonusUnlockedKey + city.ItemId.Substring(city.ItemId.IndexOf("_")));

                // The final callback starts BonusUnlockCR, which scrolls the carousel to the bonus
                // city's cup.
                ModalManager.AddModal(title, message, yesAction, ModalManager.NormalPriority, () =>
                {
                    StartCoroutine(BonusUnlockCR(bonusCup));
                });
            }
        }
    }

    /// <summary>
    /// Snaps to the carousel index registered for the cup id, waits one second so the scroll can
    /// play, then acknowledges the current modal.
    /// </summary>
    private IEnumerator BonusUnlockCR(Cup p_cupToShow)
    {
        m_snap.SnapTo(m_snap.GetSnapTargetIndex(p_cupToShow.ItemId));
        yield return new WaitForSeconds(1f);
        ModalManager.Acknowledge();
    }

    private void CheckTutorialMessages()
    {
        var profile = UserProfilePersistence.Instance;

        // Each tutorial step gets a modal only while the profile has not recorded it, and
        // confirming the modal records the step.
        if (!profile.HasSeenTutorialStep(TutorialSteps.FinishedTutorialRace))
        {
            UnityAction setSeenTutorialStep = () => UserProfilePersistence.Instance.SetSeenTutorialStep(TutorialSteps.FinishedTutorialRace);

            var title = TextLocalization.Localize(s_tutorialRaceFinishedTitleKey);
            var message = TextLocalization.Localize(s_tutorialRaceFinishedKey);

            ModalManager.AddModal(title, message, setSeenTutorialStep, ModalManager.TutorialPriority, null);
        }

        if (!profile.HasSeenTutorialStep(TutorialSteps.FirstBonusCity) && PlayerItemUtils.HasAtLeastOneBonusCity())
        {
            var title = TextLocalization.Localize(s_tutorialUnlockedBonusTitleKey);
            var message = TextLocalization.Localize(s_tutorialUnlockedBonusKey);

            // This first bonus modal has no action, so the FirstBonusCity step is recorded only by
            // the second, purpose-explaining modal queued below.
            ModalManager.AddModal(title, message, null, ModalManager.TutorialPriority, null);

            UnityAction setSeenTutorialStep = () => UserProfilePersistence.Instance.SetSeenTutorialStep(TutorialSteps.FirstBonusCity);

            title = TextLocalization.Localize(s_tutorialBonusPurposeTitleKey);
            message = TextLocalization.Localize(s_tutorialBonusPurposeKey);

            ModalManager.AddModal(title, message, setSeenTutorialStep, ModalManager.TutorialPriority, null);
        }

        if (!profile.HasSeenTutorialStep(TutorialSteps.FirstGoldCity) && PlayerItemUtils.HasAtLeastOneGoldenCity())
        {
            UnityAction setSeenTutorialStep = () => UserProfilePersistence.Instance.SetSeenTutorialStep(TutorialSteps.FirstGoldCity);

            var title = TextLocalization.Localize(s_tutorialGoldCityTitleKey);
            var message = TextLocalization.Localize(s_tutorialGoldCityKey);

            ModalManager.AddModal(title, message, setSeenTutorialStep, ModalManager.TutorialPriority, null);
        }
    }

    private void SetTokenCount(int p_count)
    {
        m_tokenCount.text = p_count.ToString();
    }

    private void SnapMapToCup(Cup p_cup)
    {
        // GetIndexOfCup gives the cup's position, which is used directly as the carousel snap
        // index.
        var cupIndex = GameItemContainer.GetIndexOfCup(p_cup);
        m_snap.InstantSnapTo(cupIndex);
    }

    private void PlayCupAnimation(Cup p_cup, bool p_instant)
    {
        var cupIndex = GameItemContainer.GetIndexOfCup(p_cup);

        // The animator's cup parameter is one-based; a cup at index 2 sets "Cup Number" to 3.
        m_mapAnimator.SetInteger(s_cupNumberHash, cupIndex + 1);

        if (p_instant)
        {
            m_mapAnimator.SetTrigger(s_instantTransitionHash);
            // In the instant case the current snap target's content is shown at once. The animated
            // path instead keeps it hidden until the transition event arrives.
            m_buttonActivator.ActiveSnapTarget.Content.gameObject.SetActive(true);
        }
        else
        {
            var title = TextLocalization.Localize(s_cupUnlockedKey);
            var message = TextLocalization.Localize(s_cupUnlockedKey + p_cup.ItemId.Substring(p_cup.ItemId.IndexOf("_")));
            // The message key is built the same way as the bonus one, so the cup id must contain
            // an underscore. The reveal starts only from this modal's callback.
            ModalManager.AddModal(title, message, null, ModalManager.CupUnlockedPriority, () => StartAnimatedTransition(p_cup, cupIndex));
        }
    }

    /// <summary>
    /// Starts the reveal: it triggers the animation, hides the current cup content, disables the
    /// carousel's snapping (re-enabled at the end of AnimatedTransitionCR) and scrolls to the cup.
    /// It then arms the finish flag before the coroutine polls it.
    /// </summary>
    private void StartAnimatedTransition(Cup p_cup, int p_cupIndex)
    {
        m_mapAnimator.SetTrigger(s_animatedTransitionHash);
        m_buttonActivator.ActiveSnapTarget.Content.gameObject.SetActive(false);
        DoctorAudio.Play("sfx_ui_newcupinmap", false);
        m_snap.Enable(false);
        m_snap.SnapTo(p_cupIndex);
        // Cleared before subscribing so that an earlier value cannot end the wait loop at once.
        m_hasFinishedTransition = false;
        m_transitionEventListener.OnFinishedTransition += m_onFinishedTransition;
        StartCoroutine(AnimatedTransitionCR(p_cup));
    }

    private IEnumerator AnimatedTransitionCR(Cup p_cup)
    {
        // We wait 4 frames to account for the scroll's velocity causing it to activate more cups.
        for (int i = 0; i < 4; ++i) yield return null;

        // We'll make sure the cup that'll be revealed is deactivated
        // to avoid glitches.
        m_buttonActivator.ActiveSnapTarget.Content.gameObject.SetActive(false);

        // Polls each frame until the animator listener fires OnFinishedTransition. If the event
        // never fires, this coroutine never ends and snapping stays disabled.
        while (m_hasFinishedTransition == false)
        {
            yield return null;
        }
        m_hasFinishedTransition = false;
        m_transitionEventListener.OnFinishedTransition -= m_onFinishedTransition;

        // Recorded only after the animation completes, so a profile that leaves mid-reveal gets
        // the animated path again on the next Start.
        UserProfilePersistence.Instance.SetSeenUnlockAnimation();

        if (m_buttonActivator.ActiveSnapTarget != null)
        {
            m_buttonActivator.ActiveSnapTarget.Content.gameObject.SetActive(true);
        }
        SetupCup(m_buttonActivator.ActiveSnapTarget.Content);

        yield return new WaitForSeconds(0.1f);

        // Acknowledges the unlock modal a short moment after the cup is set up, and snapping is
        // re-enabled 0.3 seconds after that.
        ModalManager.Acknowledge();

        yield return new WaitForSeconds(0.3f);
        m_snap.Enable(true);
    }

    private void SetupCup(Transform p_content)
    {
        // The content transform's name must equal the cup's game item id, because the name is the
        // lookup key.
        var cup = GameItemContainer.Instance.GetGameItem<Cup>(p_content.name);
        // Includes inactive buttons, so a cup whose content is hidden still yields all of its
        // buttons.
        p_content.GetComponentsInChildren<CityButtonComponent>(true, m_cachedCityButtons);

        // Sort in ascending order according to city numbers
        m_cachedCityButtons.Sort((a, b) => a.CityNumber.CompareTo(b.CityNumber));

        SetCupTitle(cup);
        SetupCityButtons(cup);
    }

    private void SetCupTitle(Cup p_cup)
    {
        string title = p_cup.ItemName;
        // The item name is turned into a title key; "cup_02" becomes "cup_title_02". Every
        // occurrence of "cup_" is replaced.
        title = title.Replace("cup_", "cup_title_");
        m_title.text = TextLocalization.Localize(title);

        // Completion is a 0–1 fraction scaled to a percentage and truncated; 0.456 gives 45.
        int percentageCompleted = (int)(100f * PlayerItemUtils.GetCupCompletionPercentage(p_cup));
        m_completion.text = String.Format(TextLocalization.Localize("cup_completion_percentage"), percentageCompleted.ToString());
    }

    private void SetupCityButtons(Cup p_cup)
    {
        // Each city needs exactly one button. On a mismatch the method logs and returns before
        // registering any controls, so the navigation grid keeps whatever was registered before.
        if (p_cup.CityIds.Count != m_cachedCityButtons.Count)
        {
            Debug.LogError($"[WorldMapView::SetupCityButtons] Cup '{p_cup.ItemId}' has a different number of cities ({p_cup.CityIds.Count}) and corresponding buttons ({m_cachedCityButtons.Count}).");
            return;
        }

        // Two navigation columns are built, passed to SetControls in this order: non-bonus cities
        // first, then bonus cities, which sit behind a null placeholder.
        var nonBonusControls = new List<UINavControl>();
        var bonusControls = new List<UINavControl>();

        // We'll use a dummy control to avoid hardcoding a control for
        // race select, which is always on that column
        bonusControls.Add(null);

        for (int i = 0; i < p_cup.CityIds.Count; ++i)
        {
            var city = GameItemContainer.Instance.GetGameItem<City>(p_cup.CityIds[i]);
            var button = m_cachedCityButtons[i];
            button.SetCity(city);

            var control = button.ActiveControl;
            control.OverrideActionGroup(button.ActionGroupOverride);

            if (city.IsBonus)
            {
                bonusControls.Add(control);
            }
            else if (city.ItemId.Contains("tutorial"))
            {
                // A tutorial city is placed in the bonus column, and a null is added at the front
                // of the non-bonus column. That is why the first non-bonus control may be at index
                // 1.
                nonBonusControls.Insert(0, null);
                bonusControls.Add(control);
            }
            else
            {
                nonBonusControls.Add(control);
            }
        }

        // The first and last non-bonus control control have "back" and "forward"
        // actions respectively.
        var firstNonBonusControl = nonBonusControls[0] != null ? nonBonusControls[0] : nonBonusControls[1];
        // Moving left from the first regular city goes to the previous cup, and moving right from
        // the last one goes to the next cup.
        firstNonBonusControl.ActionGroup.LeftAction = m_prevCupAction;

        nonBonusControls[nonBonusControls.Count - 1].ActionGroup.RightAction = m_nextCupAction;

        // Register all controls
        m_mapNavContext.SetControls(new[] { nonBonusControls, bonusControls });

        // The column holding the placeholder plus two or more controls starts focus at non-bonus
        // index 1; otherwise focus starts at index 0.
        int newActiveControlIndex = bonusControls.Count > 2 ? 1 : 0;

        var contextManager = UINavContextManager.Instance;
        var oldContext = contextManager.ActiveContext;
        // When the world map context is already active, it is re-entered and the focused control
        // is set on the context object captured before the change.
        if (contextManager.ActiveContextId == UINavContextId.WorldMap)
        {
            // This call will set the old context as the resume context and deactivate it
            contextManager.ChangeContext(UINavContextId.WorldMap, 0.35f);

            // Since it's already active, the UINavContextManager won't send the active control. We have to do it manually
            oldContext.DefaultActions.LeftAction = null;
            // The city controls now carry the cup-switching actions, so the context-wide defaults
            // set by OnSnapEnter for locked cups are cleared.
            oldContext.DefaultActions.RightAction = null;

            // A smaller index than the previous cup means the player moved left, so focus lands on
            // the last regular city, the one nearest the way they came. Otherwise focus starts at
            // the front.
            if (m_currentCupIndex < m_lastCupIndex)
            {
                oldContext.SetActiveControl(nonBonusControls[nonBonusControls.Count - 1]);
            }
            else
            {
                oldContext.SetActiveControl(nonBonusControls[newActiveControlIndex]);
            }
        }
        else
        {
            m_mapNavContext.SetActiveControl(nonBonusControls[newActiveControlIndex]);
        }
    }

    private IEnumerator SetupCupAtEndOfFrame(ScrollRectSnap.SnapTarget p_new)
    {
        // We wait for the end of frame to setup it so that it works gracefully with ScrollRectSnapExtended
        // We want the city buttons to only be setup once the carousel finished cycling through the possible cups, otherwise
        // we also set them up when they're just visible for a brief moment
        yield return new WaitForEndOfFrame();
        SetupCup(p_new.Content);
    }

    #region UI WorldMapView Back and Forth
    public void OnRaceClick()
    {
        // Racing needs a chosen car; with none, the click does nothing at all.
        if (!string.IsNullOrEmpty(UserProfilePersistence.Instance.GetLastChosenCar()))
        {
            RRAudio.PlayRaceOrTotalScoreSound();

            LoadingManager.LoadScene(EProjectScene.Game, 0f, false);

            // The cup of the race in StaticData is recorded as last played, so the next Start
            // snaps the map to it.
            if (StaticData.Race != null)
                UserProfilePersistence.Instance.SetLastPlayedCup(StaticData.Race.CupId);
        }
    }

    public void OnResetDataClick()
    {
        // The reset is committed and items are revalidated before the title scene loads.
        UserProfilePersistence.Instance.ResetData();
        UserProfilePersistence.Instance.CommitProfile();
        PlayerItemValidator.Validate(true);

        LoadingManager.LoadScene(EProjectScene.Title, 0f, false);
    }
    #endregion

    #region Cup Refresh
    /// <summary>
    /// Used by other screens to force a cup refresh so that UI changes are
    /// applied when the carousel is cycled once more.
    /// </summary>
    /// <remarks>
    /// Shouldn't be needed by default, but will be checked for soundness.
    /// </remarks>
    public void RefreshCup()
    {
        // m_currentCup is null until OnSnapEnter has run at least once.
        if (m_currentCup == null)
        {
            Debug.Log("Cannot refresh cup, null current cup.");
            return;
        }

        Debug.Log("Setupping cup " + m_currentCup.name + "...");
        SetupCup(m_currentCup);
    }
    #endregion

    #region OnSnap and OnClick events
    public void OnSnapEnter(ScrollRectSnap.SnapTarget p_target)
    {
        m_currentCup = p_target.Content;

        // If the cup is hidden, is the name a number?
        bool isCupUnlocked = com.branevia.platform.PlayerItemContainer.Instance.HasPlayerItem(p_target.Name);
        // The part of the target name before the first underscore is parsed as the cup index. On
        // failure TryParse writes 0 into m_currentCupIndex, and m_lastCupIndex is left unchanged
        // below.
        bool nameIsNum = Int32.TryParse(p_target.Name.Split('_')[0], out m_currentCupIndex);
        if (isCupUnlocked)
        {
            // SetupCup runs while m_lastCupIndex still holds the previous cup, so SetupCityButtons
            // can detect the scroll direction.
            SetupCup(p_target.Content);
            m_goTitle.SetActive(true);
            m_uiTitle.PlayForward2xAndStopDeactivation("title_in");
            // Unlocked content stays hidden until the unlock animation has been seen;
            // AnimatedTransitionCR shows it later.
            p_target.Content.gameObject.SetActive(UserProfilePersistence.Instance.UserProfile.HasSeenUnlockAnimation);
        }
        else
        {
            // A locked cup hides its content and shows the blocked popup with the cup's token
            // cost.
            p_target.Content.gameObject.SetActive(false);
            m_goPopUpBlocked.SetActive(true);
            m_uiPopUpBlocked.PlayForward2xAndStopDeactivation("pop_up_in");
            m_txtTokensToUnlockCup.text = GameItemContainer.Instance.GetGameItem<Cup>(p_target.Name).TokenCost.ToString();

            var contextManager = UINavContextManager.Instance;
            var context = contextManager.ActiveContext;
            if (contextManager.ActiveContextId == UINavContextId.WorldMap)
            {
                // This call will set the old context as the resume context and deactivate it
                contextManager.ChangeContext(UINavContextId.WorldMap, 0.35f);

                // A locked cup has no city controls, so the context-wide left and right actions
                // switch cups instead. SetupCityButtons clears these again.
                context.DefaultActions.LeftAction = m_prevCupAction;
                context.DefaultActions.RightAction = m_nextCupAction;
            }
        }

        if (nameIsNum)
        {
            m_lastCupIndex = m_currentCupIndex;
        }
    }

    public void OnSnapExit(ScrollRectSnap.SnapTarget p_target)
    {
        bool isCupUnlocked = com.branevia.platform.PlayerItemContainer.Instance.HasPlayerItem(p_target.Name);
        if (isCupUnlocked)
        {
            // Plays the same animation that OnSnapEnter opened, backward, for whichever of the
            // title or the blocked popup was shown.
            m_uiTitle.PlayBackward2xAndDeactivate("title_in");
        }
        else
        {
            m_uiPopUpBlocked.PlayBackward2xAndDeactivate("pop_up_in");
        }
    }

    public void OnFacebookClick()
    {
        FacebookManager.Instance.LoginToFacebook();
    }

    public void ShowRace(Race p_race)
    {
        var city = GameItemContainer.Instance.GetGameItem<City>(p_race.CityId);

        // Play(string, stop) is screwed up so this is a hack
        var uiTitleAnim = m_uiTitle.GetComponent<Animation>();
        // Setting speed to -1 and time to the clip length makes Play run "title_in" backward from
        // its end, hiding the title before the race panel opens.
        var titleInState = uiTitleAnim["title_in"];
        titleInState.speed = -1;
        titleInState.time = titleInState.length;
        uiTitleAnim.Play("title_in");

        m_raceSelectionView.gameObject.SetActive(true);
        m_raceSelectionView.PlayInAnimation();
        // Tracks are filled from the race's city before that race is selected and toggled.
        m_raceSelectionView.SetupTracks(city);
        m_raceSelectionView.OnSelectRace(p_race);
        m_raceSelectionView.ToggleRace(p_race);
    }

    public void ActivateNavContext()
    {
        // Switches to the world map navigation context, passing -1 as the time argument, where the
        // cup-change calls pass 0.35.
        UINavContextManager.Instance.ChangeContext(UINavContextId.WorldMap, -1f);
    }
    #endregion
}
