/*
 * Drives the race-picking screen for one city. Awake collects every RaceSelectionComponent child
 * and keys it by its NumberOfTracks. SetupTracks filters the city's race ids through
 * GameItemContainer, shows the component matching the valid race count and preselects the first
 * race a frame later. OnSelectRace stores the choice in StaticData and applies that race's
 * environment animation, background textures and localized name. ToggleRace plays the intro clip
 * and reselects a race in the component matching its city's race count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using com.branevia.retroracers.model.item.game.race.ui;


public class RaceSelectionView : MonoBehaviour
{
    #region Type Declarations

    /// <summary>
    /// Structure storing the texts of the selected race preview:
    /// - RaceName(UIName of the race) and CupName(UIName of cup).
    /// </summary>
    [System.Serializable]
    private struct SelectedRaceBackground
    {
        #region Fields

        public Text RaceName;
        public Text CupName;

        #endregion
    }

    #endregion

    #region Fields

    [SerializeField]
    private SelectedRaceBackground m_background;

    /// <summary>
    /// Found once in Awake and may be null; OnSelectRace then only stores the race.
    /// </summary>
    private EnvironmentManager m_envManager;
    private List<RaceSelectionComponent> m_trackViews;
    /// <summary>
    /// The first component with a given NumberOfTracks wins; later duplicates are logged and kept
    /// out of the map but stay in m_trackViews.
    /// </summary>
    private Dictionary<int, RaceSelectionComponent> m_trackViewsMapping;

    #endregion

    #region Properties
    public RaceSelectionController Controller { private get; set; }
    #endregion


    #region Public Methods

    private void Awake()
    {
        m_envManager = FindObjectOfType<EnvironmentManager>();

        m_trackViews = new List<RaceSelectionComponent>();
        m_trackViewsMapping = new Dictionary<int, RaceSelectionComponent>();

        // Passing true includes inactive children, so hidden track layouts are still registered.
        base.GetComponentsInChildren<RaceSelectionComponent>(true, m_trackViews);

        for (int i = 0; i < m_trackViews.Count; i++)
        {
            RaceSelectionComponent raceSelectorView = m_trackViews[i];
            // Every child is initialized with this view, including those rejected as duplicates
            // below.
            raceSelectorView.Initialize(this);

            if (m_trackViewsMapping.ContainsKey(raceSelectorView.NumberOfTracks))
            {
                Debug.LogError("[SelectTrackView::Awake] Number of tracks already found in dictionary.");
                continue;
            }

            m_trackViewsMapping.Add(raceSelectorView.NumberOfTracks, raceSelectorView);
        }
    }

    public void SetupTracks(com.branevia.retroracers.model.item.game.city.City p_city)
    {
        List<com.branevia.retroracers.model.item.game.race.Race> races = new List<com.branevia.retroracers.model.item.game.race.Race>();

        // Get races from container to check if they are valid.
        for (int i = 0; i < p_city.RacesIds.Count; i++)
        {
            // Ids that resolve to null are logged with their index and skipped, so races can be
            // shorter than RacesIds.
            com.branevia.retroracers.model.item.game.race.Race race = GameItemContainer.Instance.GetGameItem<com.branevia.retroracers.model.item.game.race.Race>(p_city.RacesIds[i]);

            if (race == null)
            {
                UnityEngine.Debug.LogError(string.Format("[SelectTrackView::SetupTracks] The RaceId in \"{0}\".RacesIds[{1}] is invalid.", p_city.ItemId, i));
                continue;
            }

            races.Add(race);
        }

        // Hide every tracksUI and then show the appropriate one.
        for (int i = 0; i < m_trackViews.Count; i++)
        {
            m_trackViews[i].HideTracks();
        }

        // A single race in a non-bonus city uses the layout keyed 0; otherwise the key is the race
        // count. For example, three valid races select key 3, and a bonus city with one race
        // selects key 1. A missing key throws KeyNotFoundException, and with no valid races
        // races[0] below throws.
        int raceCount = (races.Count == 1 && !p_city.IsBonus) ? 0 : races.Count;
        m_trackViewsMapping[raceCount].ShowTracks(races);
        // This preselection coroutine runs on RRMap.Instance rather than on this component.
        RRMap.Instance.StartCoroutine(ToggleRaceNextFrame(m_trackViewsMapping[raceCount],races[0]));

        com.branevia.retroracers.model.item.game.cup.Cup cup = GameItemContainer.Instance.GetGameItem<com.branevia.retroracers.model.item.game.cup.Cup>(p_city.CupId);

        // Update the cup name in the track preview.
        m_background.CupName.text = TextLocalization.Localize(cup.ItemName);
    }

    private IEnumerator ToggleRaceNextFrame(RaceSelectionComponent p_component, com.branevia.retroracers.model.item.game.race.Race p_race)
    {
        //wait till the next frame for the scale to make everything ok
        yield return new WaitForEndOfFrame();
        // All races are untoggled before the chosen one is toggled, so only it stays selected.
        p_component.UntoggleRaces();
        p_component.ToggleRace(p_race);
    }

    public void OnSelectRace(com.branevia.retroracers.model.item.game.race.Race p_race)
    {
        // The selection is stored even when no EnvironmentManager was found.
        StaticData.Race = p_race;

        // Update the animation in the environment.
        if (m_envManager != null)
        {
            // Cached UI data from RRMap takes precedence, and the race's own RaceUIData is the
            // fallback.
            RaceUIData raceUIData = RRMap.GetCachedUIData(p_race.ItemId);

            if (raceUIData == null)
            {
                raceUIData = p_race.RaceUIData;
            }

            // The environment and race-name updates all sit inside the null check, so without an
            // EnvironmentManager the preview name is not refreshed.
            m_envManager.SetAnimation(raceUIData.EnvironmentAnimation);
            m_envManager.SetBackground(raceUIData.DayTexture, raceUIData.NightTexture, raceUIData.AlphaTexture);

            // Update the race name in the track preview.
            m_background.RaceName.text = TextLocalization.Localize(p_race.ItemName);
        }
    }

    /// <summary>
    /// Set the specified p_race as the currently selected race.
    /// </summary>
    public void ToggleRace(com.branevia.retroracers.model.item.game.race.Race p_race)
    {
        // Expects an Animation component on this same object with a clip named select_track_in.
        Animation animation = GetComponent<Animation>();
        animation.Play("select_track_in");

        com.branevia.retroracers.model.item.game.city.City city = GameItemContainer.Instance.GetGameItem<com.branevia.retroracers.model.item.game.city.City>(p_race.CityId);

        // Uses the same key rule as SetupTracks, but takes the city's NumberOfRaces instead of the
        // count of valid races. The two can therefore pick different components when some race ids
        // are invalid.
        int raceCount = (city.NumberOfRaces == 1 && !city.IsBonus) ? 0 : city.NumberOfRaces;
        RaceSelectionComponent selectorView = m_trackViewsMapping[raceCount];
        // Unlike SetupTracks, this coroutine runs on this component, so it stops if this object is
        // deactivated.
        StartCoroutine(ToggleRaceNextFrame(selectorView, p_race));
    }

    public void PlayInAnimation()
    {
        Animation[] anims = GetComponentsInChildren<Animation>(true);
        for (int i = 0; i < anims.Length; ++i)
        {
            // Animations on children are gathered, but only those on this same GameObject play the
            // clip.
            if(anims[i].gameObject == gameObject)
            {
                anims[i].Play("select_track_in");
            }    
        }
    }

    #endregion
}
