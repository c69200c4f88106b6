/*
 * A city button on a cup page of the world map. SetCity picks the button's look for the city's
 * size (three races, two races, or one race for bonus and tutorial cities), shows the lock and
 * token cost of a city not yet unlocked, the races completed, and the highlight (gold, passed,
 * bonus or neutral). Clicking an unlocked city opens its race selection at the first race not
 * played yet; a city outside the free game asks for the full game instead.
 */
using Branevia.HorizonChase.UINavigation.Context;
using Branevia.HorizonChase.UINavigation.Helper;
using Branevia.HorizonChase.UINavigation.UIAction;
using com.branevia.platform;
using com.branevia.retroracers.model.item.game.city;
using com.branevia.retroracers.model.item.game.race;
using com.branevia.retroracers.model.item.player.race;
using UnityEngine;
using UnityEngine.UI;

public class CityButtonComponent : MonoBehaviour
{
    [SerializeField]
    private int m_cityNumber;
    [SerializeField]
    private OnOffGroups m_threeRaces;
    [SerializeField]
    private OnOffGroups m_twoRaces;
    [SerializeField]
    private OnOffGroups m_bonus;
    [SerializeField]
    private CityHighlightsHelper m_highlights;
    [SerializeField]
    private GameObject m_goLocked;
    [SerializeField]
    private Text m_txtTokenCost;
    [SerializeField]
    private Text m_txtCompletion;
    [SerializeField]
    private UINavActionGroup m_actionGroupOverride;

    private City m_city;
    private OnOffGroups m_activeGroup;

    /// <summary>
    /// Place of the button on its cup page, in the order of the cup's cities.
    /// </summary>
    public int CityNumber
    {
        get { return m_cityNumber; }
    }

    public UINavControl ActiveControl
    {
        get { return m_activeGroup.NavControl; }
    }

    public UINavActionGroup ActionGroupOverride
    {
        get { return m_actionGroupOverride; }
    }

    public void SetCity(City p_city)
    {
        m_city = p_city;
        m_activeGroup = p_city.NumberOfRaces == 1 ? m_bonus : (p_city.NumberOfRaces == 3 ? m_threeRaces : m_twoRaces);
        m_activeGroup.Enable();

        bool v_unlocked = PlayerItemContainer.Instance.HasPlayerItem(p_city.ItemId);
        m_goLocked.SetActive(!v_unlocked);
        m_txtTokenCost.text = p_city.TokenCost.ToString();

        Vector2 v_completion = PlayerItemUtils.GetCityCompletionRatio(p_city);
        m_txtCompletion.text = string.Format("{0}/{1}", v_completion.x, v_completion.y);

        if (!v_unlocked)
        {
            m_activeGroup.DisableButton();
            m_highlights.CurrentType = CityHighlightsHelper.HighlightType.None;
        }
        else if (PlayerItemUtils.IsCityGolden(p_city))
        {
            m_highlights.CurrentType = CityHighlightsHelper.HighlightType.Gold;
        }
        else if (v_completion.x >= v_completion.y)
        {
            m_highlights.CurrentType = CityHighlightsHelper.HighlightType.Passed;
        }
        else
        {
            m_highlights.CurrentType = p_city.IsBonus ? CityHighlightsHelper.HighlightType.Bonus : CityHighlightsHelper.HighlightType.Neutral;
        }
        m_highlights.UpdateHighlight();
    }

    public void OnCityClick()
    {
        if (m_city == null || !PlayerItemContainer.Instance.HasPlayerItem(m_city.ItemId))
        {
            return;
        }

        if (!RRMap.Instance.F2PManager.IsAvailable(m_city))
        {
            RRMap.Instance.F2PManager.ShowUnlockPopup();
            return;
        }

        Race v_race = GameItemContainer.Instance.GetGameItem<Race>(m_city.RacesIds[0]);
        for (int i = 0; i < m_city.RacesIds.Count; i++)
        {
            PlayerRace v_playerRace = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerRace>(m_city.RacesIds[i]);
            if (v_playerRace != null && v_playerRace.BestPosition == 0)
            {
                v_race = GameItemContainer.Instance.GetGameItem<Race>(m_city.RacesIds[i]);
                break;
            }
        }

        RRMap.Instance.WorldMap.ShowRace(v_race);

        UINavContextId v_context = m_city.IsBonus ? UINavContextId.RaceSelectionBonus
            : m_city.NumberOfRaces == 1 ? UINavContextId.RaceSelectionTutorial
            : m_city.NumberOfRaces == 3 ? UINavContextId.RaceSelection3 : UINavContextId.RaceSelection2;
        UINavContextManager.Instance.ChangeContext(v_context);
    }
}
