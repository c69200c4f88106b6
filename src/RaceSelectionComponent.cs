/*
 * One race selection panel, holding a card per race of a city: NumberOfTracks keys the panel for
 * its city size (0 = the single-race tutorial city, 1 = a bonus city, 2 or 3 races). ShowTracks
 * opens the panel and fills its cards in race order; a card reports its selected race back here
 * and on to the race selection view.
 */
using System.Collections.Generic;
using com.branevia.retroracers.model.item.game.race;
using UnityEngine;
using UnityEngine.UI;

public class RaceSelectionComponent : MonoBehaviour
{
    [SerializeField]
    private ToggleGroup m_toggleGroup;

    private RaceSelectionView m_owner;
    private List<RaceComponent> m_raceComponents = new List<RaceComponent>();

    public int NumberOfTracks { get; private set; }

    public void Initialize(RaceSelectionView p_owner)
    {
        m_owner = p_owner;
        GetComponentsInChildren(true, m_raceComponents);

        for (int i = 0; i < m_raceComponents.Count; i++)
        {
            m_raceComponents[i].Initialize(this);
        }

        bool v_singleNormalRace = m_raceComponents.Count == 1 && !(m_raceComponents[0] is BonusRaceComponent);
        NumberOfTracks = v_singleNormalRace ? 0 : m_raceComponents.Count;
    }

    public void HideTracks()
    {
        gameObject.SetActive(false);
    }

    public void ShowTracks(List<Race> p_races)
    {
        gameObject.SetActive(true);

        for (int i = 0; i < m_raceComponents.Count && i < p_races.Count; i++)
        {
            m_raceComponents[i].SetupRace(p_races[i]);
        }
    }

    public void UntoggleRaces()
    {
        // As ToggleGroup.SetAllTogglesOff: the group lets its last toggle go off meanwhile.
        bool v_allowSwitchOff = m_toggleGroup.allowSwitchOff;
        m_toggleGroup.allowSwitchOff = true;

        Toggle[] v_toggles = GetComponentsInChildren<Toggle>(true);
        for (int i = 0; i < v_toggles.Length; i++)
        {
            v_toggles[i].isOn = false;
        }

        m_toggleGroup.allowSwitchOff = v_allowSwitchOff;
    }

    public void ToggleRace(Race p_race)
    {
        for (int i = 0; i < m_raceComponents.Count; i++)
        {
            if (m_raceComponents[i].race == p_race)
            {
                m_raceComponents[i].ToggleRace(m_toggleGroup);
                return;
            }
        }
    }

    public void OnSelectRace(Race p_race)
    {
        m_owner.OnSelectRace(p_race);
    }
}
