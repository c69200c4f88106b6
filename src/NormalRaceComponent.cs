/*
 * Drives one race button in the race selection list. Initialize records the owning selection
 * component, and SetupRace then looks up the player's progress for the race. With no progress the
 * race counts as locked and only the locked button is shown. Otherwise the unlocked button is
 * filled with conditions, lap and distance info, scores, best result, a minimap and the Facebook
 * board, and its toggle reports selection to the owner. ToggleRace later switches on the first
 * toggle of whichever button matches the lock state.
 */
using System;
using Branevia.HorizonChase.UINavigation.UIAction;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using com.branevia.retroracers.model.item.game.race;
using com.branevia.retroracers.model.item.game.race.ui;
using com.branevia.retroracers.model.item.player.race;
using com.branevia.platform;

public class NormalRaceComponent : RaceComponent
{
    #region Inspector properties
    [SerializeField]
    private Texture m_minimapTexture;

    [SerializeField]
    private LockedButton m_lockedButton;

    [SerializeField]
    private UnlockedButton m_unlockedButton;

    /// <summary>
    /// Not serialized. It must be set through Initialize before a toggle of this race turns on,
    /// because OnToggle calls into it.
    /// </summary>
    private RaceSelectionComponent m_owner;

    /// <summary>
    /// These serializable structs group the inspector references for each button state.
    /// </summary>
    [Serializable]
    private struct LockedButton
    {
        public RectTransform Parent;
        public Text UnlockCondition;
    }

    [Serializable]
    private struct UnlockedButton
    {
        public RectTransform Parent;
        public RectTransform NewRaceFlag;
        public RectTransform TrackParent;
        public UINavControl NavControl;

        public ConditionIcons Conditions;
        public RaceInformation RaceInfo;
        public ScoreInformation ScoreInfo;
        public BestInformation BestResultInfo;
        public FacebookInformation FacebookInfo;
    }
    #endregion

    #region BaseRaceComponent implementation
    public override Race race
    {
        get
        {
            return m_race;
        }
    }
    public override UINavControl NavControl
    {
        get
        {
            return m_unlockedButton.NavControl;
        }
    }

    protected override FacebookInformation FacebookInfo
    {
        get
        {
            return m_unlockedButton.FacebookInfo;
        }
    }

    protected override RectTransform RaceButton
    {
        get
        {
            return m_unlockedButton.Parent;
        }
    }

    /// <summary>
    /// Null until SetupRace passes its first check. ToggleRace reads it, so SetupRace must run
    /// first.
    /// </summary>
    private Race m_race;

    public override void Initialize(RaceSelectionComponent p_owner)
    {
        m_owner = p_owner;
    }

    public override void SetupRace(Race p_race)
    {
        // Without an unlocked button, the race is not stored and nothing changes.
        if (m_unlockedButton.Parent == null)
        {
            return;
        }

        m_race = p_race;

        PlayerRace v_playerRace = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerRace>(m_race.ItemId);
        // A race counts as locked exactly when the player has no PlayerRace item for it.
        bool v_isLockedRace = v_playerRace == null;

        if (v_isLockedRace)
        {
            // This error path returns before the visibility updates at the end, leaving both
            // buttons as they were.
            if (m_lockedButton.Parent == null)
            {
                Debug.LogError("Current Race has no lock button: " + m_race.ItemId);
                return;
            }

            m_lockedButton.Parent.gameObject.SetActive(true);
            // The localized text is a format string that receives the literal 5 as its argument.
            m_lockedButton.UnlockCondition.text = string.Format(TextLocalization.Localize("race_unlock_condition"), 5.ToString());
            
            HideFacebookLeaderboard();
        }
        else
        {
            Toggle v_toggle = m_unlockedButton.Parent.GetComponent<Toggle>();
            v_toggle.onValueChanged.AddListener(OnToggle);
            // Runs the handler once with the current state, so a toggle that is already on selects
            // this race immediately.
            OnToggle(v_toggle.isOn);

            RaceUIData v_uiData = RRMap.GetCachedUIData(p_race.ItemId);

            // em alguns casos (raças adicionadas pelo botão de refresh) não consegue identificar a raça pelo id.
            if (v_uiData == null)
            {
                // Falls back to the UI data carried by the race itself when the cache has none for
                // this id.
                v_uiData = p_race.RaceUIData;
            }

            // NOT BEST RESULT = NEW RACE \O/
            bool v_isNewRace = v_playerRace.BestPosition.Equals(0);
            m_unlockedButton.NewRaceFlag.gameObject.SetActive(v_isNewRace);
            
            m_unlockedButton.Conditions.SetConditions(RaceConditionsMapping.GetWeather(v_uiData.EnvironmentAnimation));
            m_unlockedButton.RaceInfo.SetRaceInformation(m_race.NumberOfLaps, m_race.RaceDistance);

            // Example: a 3-token prize with 40 coins gives a maximum of 43, while 2 tokens, 30
            // coins and 5 fuel left give a current score of 37. Remaining fuel counts toward the
            // current score but not toward the maximum.
            int v_maxScore = m_race.TokenPrize + m_race.NumberOfCoins;
            int v_currentScore = v_playerRace.TokensCollected + v_playerRace.CoinsCollected + v_playerRace.FuelRemaining;
            bool v_hasProScore = v_playerRace.HasProScore;

            m_unlockedButton.ScoreInfo.SetScore(v_hasProScore, v_currentScore, v_maxScore);
            m_unlockedButton.BestResultInfo.SetBestInformation(v_playerRace.BestPosition, v_playerRace.BestTime);

            SetupTrackRenderer(m_unlockedButton.TrackParent, 
                p_race.MinimapPoints, 
                m_minimapTexture,
                p_race.MinimapRotation,
                p_race.RaceDistance,
                p_race.FinishLinePercentage);

            SetupFacebookLeaderboard();
        }

        // The locked button is optional, while the check at the top guarantees the unlocked one
        // exists.
        if (m_lockedButton.Parent != null)
        {
            m_lockedButton.Parent.gameObject.SetActive(v_isLockedRace);
        }

        m_unlockedButton.Parent.gameObject.SetActive(!v_isLockedRace);
    }
    
    private void OnToggle(bool p_toggle)
    {
        if (p_toggle)
        {
            m_owner.OnSelectRace(m_race);
        }
    }

    public override void ToggleRace(ToggleGroup p_group)
    {
        PlayerRace v_playerRace = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerRace>(m_race.ItemId);

        if (v_playerRace == null)
        {
            if (m_lockedButton.Parent != null)
            {
                // Passing true finds the toggle even while its button is hidden.
                Toggle[] v_toggles = m_lockedButton.Parent.GetComponentsInChildren<Toggle>(true);

                if (v_toggles.Length > 0)
                {
                    v_toggles[0].isOn = true;
                    p_group.NotifyToggleOn(v_toggles[0]);
                }
            }
        }
        else
        {
            Toggle[] v_toggles = m_unlockedButton.Parent.GetComponentsInChildren<Toggle>(true);

            if (v_toggles.Length > 0)
            {
                // Setting isOn raises onValueChanged when the value changes, which for this toggle
                // reaches OnToggle and selects the race. NotifyToggleOn then turns the group's
                // other toggles off.
                v_toggles[0].isOn = true;
                p_group.NotifyToggleOn(v_toggles[0]);
            }
        }
    }
    #endregion
}
