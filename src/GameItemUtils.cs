/*
 * Catalogue helpers over GameItemContainer.
 */
using System.Collections.Generic;
using com.branevia.retroracers.model.item.game.city;
using com.branevia.retroracers.model.item.game.cup;
using com.branevia.retroracers.model.item.game.race;

public static class GameItemUtils
{
    /// <summary>
    /// Returns the races of every city of the cup, in city then race order, bonus races included.
    /// Tutorial races are left out, as the cup's progress and golden checks leave them out.
    /// </summary>
    public static List<Race> GetAllRacesInCup(Cup p_cup)
    {
        List<Race> races = new List<Race>();

        for (int i = 0; i < p_cup.CityIds.Count; i++)
        {
            City city = GameItemContainer.Instance.GetGameItem<City>(p_cup.CityIds[i]);

            for (int j = 0; j < city.NumberOfRaces; j++)
            {
                Race race = GameItemContainer.Instance.GetGameItem<Race>(city.RacesIds[j]);
                if (race != null && !race.ItemId.Contains("tutorial"))
                {
                    races.Add(race);
                }
            }
        }

        return races;
    }
}
