/*
 * The game's catalogue: cups (in map order), cities, races, upgrades and the cars of the car
 * model list, held as one asset loaded from Resources on first use. Loading indexes every item by
 * its id and fills each city's race list from the races' city ids, in race order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.branevia.retroracers.model.item.game;
using com.branevia.retroracers.model.item.game.city;
using com.branevia.retroracers.model.item.game.cup;
using com.branevia.retroracers.model.item.game.race;
using com.branevia.retroracers.model.item.game.upgrade;

public class GameItemContainer : ScriptableObject
{
    private const string RESOURCE_PATH = "GameItemContainer";

    static private GameItemContainer m_instance = null;

    public List<Cup> Cups;
    public List<City> Cities;
    public List<Race> Races;
    public List<Upgrade> Upgrades;
    public CarModelDataList CarModelList;

    private Dictionary<string, GameItem> m_dictionary;
    private List<GameItem> m_items;

    public static GameItemContainer Instance
    {
        get
        {
            if (m_instance == null)
            {
                GameItemContainer container = Resources.Load(RESOURCE_PATH) as GameItemContainer;
                if (container == null)
                {
                    Debug.LogError("[GameItemContainer] Couldn't load the catalogue from Resources path=" + RESOURCE_PATH);
                    return null;
                }

                container.Initialize();
                m_instance = container;
            }
            return m_instance;
        }
    }

    private void Initialize()
    {
        m_dictionary = new Dictionary<string, GameItem>();
        m_items = new List<GameItem>();

        AddItems(Cups);
        AddItems(Cities);
        AddItems(Races);
        AddItems(CarModelList != null ? CarModelList.CarModels : null);
        AddItems(Upgrades);

        if (Races == null)
        {
            return;
        }

        for (int i = 0; i < Races.Count; i++)
        {
            City city = GetGameItem<City>(Races[i].CityId);
            if (city == null)
            {
                Debug.LogError(string.Format("[GameItemContainer] Race {0} names an unknown city {1}.", Races[i].ItemId, Races[i].CityId));
                continue;
            }

            city.AddRace(Races[i].ItemId);
        }
    }

    private void AddItems<T>(List<T> p_items) where T : GameItem
    {
        if (p_items == null)
        {
            return;
        }

        for (int i = 0; i < p_items.Count; i++)
        {
            // Ids are unique across every kind of item; a repeated id is an error in the data.
            m_dictionary.Add(p_items[i].ItemId, p_items[i]);
            m_items.Add(p_items[i]);
        }
    }

    /// <summary>
    /// Returns the item with the given id, or null when no item has it.
    /// </summary>
    public GameItem GetGameItem(string p_itemId)
    {
        GameItem item;
        if (p_itemId == null || !m_dictionary.TryGetValue(p_itemId, out item))
        {
            return null;
        }

        return item;
    }

    /// <summary>
    /// Returns the item with the given id, or null when no item has it or it is of another type.
    /// </summary>
    public T GetGameItem<T>(string p_itemId) where T : GameItem
    {
        return GetGameItem(p_itemId) as T;
    }

    /// <summary>
    /// Returns every item of the given type in catalogue order (cups in map order).
    /// </summary>
    public List<T> GetItemsOfType<T>() where T : GameItem
    {
        return m_items.OfType<T>().ToList();
    }

    /// <summary>
    /// Returns the race after the given one in its city, or null after the city's last race.
    /// </summary>
    public Race GetNextRace(Race p_race)
    {
        if (p_race == null)
        {
            return null;
        }

        City city = GetGameItem<City>(p_race.CityId);
        if (city == null || city.RacesIds == null)
        {
            return null;
        }

        int index = city.RacesIds.IndexOf(p_race.ItemId);
        if (index < 0 || index + 1 >= city.RacesIds.Count)
        {
            return null;
        }

        return GetGameItem<Race>(city.RacesIds[index + 1]);
    }

    /// <summary>
    /// Returns the 0-based map position of the given cup; 0 for a null or unknown cup.
    /// </summary>
    public static int GetIndexOfCup(Cup p_cup)
    {
        if (p_cup == null || Instance == null)
        {
            return 0;
        }

        List<Cup> cups = Instance.GetItemsOfType<Cup>();
        for (int i = 0; i < cups.Count; i++)
        {
            if (cups[i].ItemId == p_cup.ItemId)
            {
                return i;
            }
        }

        return 0;
    }
}
