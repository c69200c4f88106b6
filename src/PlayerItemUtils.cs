using com.branevia.retroracers.model.item.game.car;
using com.branevia.retroracers.model.item.game.city;
using com.branevia.retroracers.model.item.game.cup;
using com.branevia.retroracers.model.item.game.difficulty;
using com.branevia.retroracers.model.item.game.race;
using com.branevia.retroracers.model.item.game.upgrade;
using com.branevia.retroracers.model.item.player;
using com.branevia.retroracers.model.item.player.car;
using com.branevia.retroracers.model.item.player.city;
using com.branevia.retroracers.model.item.player.race;
using com.branevia.retroracers.model.item.player.upgrade;
using com.branevia.platform;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// A class containing method utilites frequently used with the player's progression
/// </summary>
public static class PlayerItemUtils
{
	private const int TOTAL_FUEL_PER_RACE = 10;

	private const float FUEL_ADDITIONAL_PERCENTAGE = 0.3f;

	/// <summary>
	/// Gets the player's races in the given city
	/// </summary>
	/// <returns>The player's races from city.</returns>
	/// <param name="p_cityId">City identifier.</param>
	public static List<PlayerRace> GetRacesFromCity(string p_cityId)
	{
		return GetRacesFromCity(GameItemContainer.Instance.GetGameItem<City>(p_cityId));
	}

	/// <summary>
	/// Gets the player's races in the given city
	/// </summary>
	/// <returns>The player's races from city.</returns>
	/// <param name="p_city">City.</param>
	public static List<PlayerRace> GetRacesFromCity(City p_city)
	{
		PlayerCity playerCity = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerCity>(p_city.ItemId);
		List<PlayerRace> playerRaces = new List<PlayerRace>();

		if (playerCity == null)
		{
			return playerRaces;
		}

		for (int i = 0; i < p_city.RacesIds.Count; i++)
		{
			PlayerRace playerRace = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerRace>(p_city.RacesIds[i]);
			if (playerRace != null)
			{
				playerRaces.Add(playerRace);
			}
		}

		return playerRaces;
	}

	/// <summary>
	/// Gets the ratio of races played in the given city.
	/// </summary>
	/// <returns>The city completion ratio.</returns>
	/// <param name="p_cityId">City identifier.</param>
	public static Vector2 GetCityCompletionRatio(string p_cityId)
	{
		return GetCityCompletionRatio(GameItemContainer.Instance.GetGameItem<City>(p_cityId));
	}

	/// <summary>
	/// Gets the ratio of races played in the given city. Doesn't take into account tutorial races.
	/// </summary>
	/// <returns>The city completion ratio.</returns>
	/// <param name="p_city">City.</param>
	public static Vector2 GetCityCompletionRatio(City p_city)
	{
		List<PlayerRace> playerRaces = GetRacesFromCity(p_city);

		int playerCounter = 0;
		int raceCounter = p_city.RacesIds.Count;

		for (int i = 0; i < playerRaces.Count; i++)
		{
			// We need to account for the tutorial race if we have to update the number that goes into the denominator
			if (IsTutorialRace(playerRaces[i]))
			{
				raceCounter--;
				continue;
			}

			// A race is marked when it completes it or when the player played it but didn't complete
			bool hasCompletedRace = HasCompletedRace(p_city, playerRaces[i]);
			if (hasCompletedRace)
			{
				playerCounter++;
				continue;
			}
		}

		return new Vector2(playerCounter, raceCounter);
	}

	private static bool HasCompletedRace(City p_city, PlayerRace p_race)
	{
		bool hasCompletedRace = p_race.BestPosition != 0;
		hasCompletedRace &= p_city.IsBonus && p_race.BestPosition <= PlayerItemValidator.MIN_BONUS_RACE_POSITION_REQUIREMENT || 
			!p_city.IsBonus && !(p_race.BestPosition > PlayerItemValidator.MIN_RACE_POSITION_REQUIREMENT);

		return hasCompletedRace;
	}

	private static bool IsTutorialRace(PlayerRace p_race)
	{
		return p_race.BaseGameItemId.Contains("tutorial");
	}

	/// <summary>
	/// Gets the total player completion percentage on a given cup.
	/// </summary>
	/// <returns>The cup completion percentage.</returns>
	/// <param name="p_cupId">Cup identifier.</param>
	public static float GetCupCompletionPercentage(string p_cupId)
	{
		return GetCupCompletionPercentage(GameItemContainer.Instance.GetGameItem<Cup>(p_cupId));
	}

	/// <summary>
	/// Gets the total player completion percentage on a given cup.
	/// </summary>
	/// <returns>The cup completion percentage.</returns>
	/// <param name="p_cup">Cup.</param>
	public static float GetCupCompletionPercentage(Cup p_cup)
	{
		CupProgress progress = GetPlayerProgress(p_cup);

		GlobalConfiguration config = RRMap.Instance.Configuration;
		float cupCompletionPercentage = (config.CCGoldThrophiesWeight * progress.CalculateTrophyRatio())
			+ (config.CCProScoreWeight * (progress.ProScores / (float)progress.ProScoreTotal))
			+ (config.CCCarsUnlockedWeight * (progress.CarsUnlocked / (float)progress.CarsTotal))
			+ (config.CCUpgradesWeight * (progress.UpgradesUnlocked / (float)progress.UpgradesTotal));

		return cupCompletionPercentage;
	}

	/// <summary>
	/// Determines whether the given cup is golden.
	/// </summary>
	public static bool IsCupGolden(Cup p_cup)
	{
		for (int i = 0; i < p_cup.CityIds.Count; i++)
		{
			PlayerCity playerCity = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerCity>(p_cup.CityIds[i]);
			if (playerCity == null)
			{
				//Player does not have city
				return false;
			}

			//Check if city is completed
			City city = GameItemContainer.Instance.GetGameItem<City>(p_cup.CityIds[i]);
			if (city.IsBonus)
			{
				continue;
			}

			if (city.ItemId.Contains("tutorial"))
			{
				continue;
			}

			if (!IsCityGolden(city))
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Determines whether the given cup has unlocked its bonus city
	/// </summary>
	public static bool IsBonusCityGolden(Cup p_cup)
	{
		for (int i = 0; i < p_cup.CityIds.Count; i++)
		{
			var city = GameItemContainer.Instance.GetGameItem<City>(p_cup.CityIds[i]);
			if (!city.IsBonus)
			{
				continue;
			}

			return IsCityGolden(city);
		}

		return false;
	}

	/// <summary>
	/// Determines whether the given city is golden.
	/// </summary>
	public static bool IsCityGolden(City p_city)
	{
		for (int i = 0; i < p_city.RacesIds.Count; i++)
		{
			PlayerRace playerRace = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerRace>(p_city.RacesIds[i]);
			if (playerRace == null || playerRace.BestPosition != 1)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Gets the list of races played in the given city
	/// </summary>
	public static List<bool> GetCityCompletionList(City p_city)
	{
		List<PlayerRace> playerRaces = GetRacesFromCity(p_city);
		List<bool> completionList = new List<bool>();

		for (int i = 0; i < playerRaces.Count; i++)
		{
			completionList.Add(HasCompletedRace(p_city, playerRaces[i]));
		}

		return completionList;
	}

	/// <summary>
	/// Gets the list of best positions on the races played in the given city
	/// </summary>
	public static List<int> GetCityPositionList(City p_city)
	{
		List<PlayerRace> playerRaces = GetRacesFromCity(p_city);
		List<int> positions = new List<int>();

		for (int i = 0; i < playerRaces.Count; i++)
		{
			positions.Add(playerRaces[i].BestPosition);
		}

		return positions;
	}

	/// <summary>
	/// Gets the number of deserved upgrades for the current number of unlocked cups
	/// </summary>
	/// <returns>The number of deserved upgrades.</returns>
	internal static int GetNumberOfDeservedUpgrades()
	{
		int totalDeservedUpgrades = 0;
		var cities = GameItemContainer.Instance.GetItemsOfType<City>();
		for (int i = 0; i < cities.Count; i++)
		{
			if (!cities[i].IsBonus)
			{
				continue;
			}

			var firstRace = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerRace>(cities[i].RacesIds[0]);
			if (firstRace == null)
			{
				continue;
			}

			if (firstRace.BestPosition <= PlayerItemValidator.MIN_BONUS_RACE_POSITION_REQUIREMENT && firstRace.BestPosition != 0)
			{
				totalDeservedUpgrades++;
			}
		}
		return totalDeservedUpgrades;
	}

	/// <summary>
	/// Gets the next non completed race.
	/// </summary>
	/// <returns>The next race.</returns>
	/// <param name="p_race">Race.</param>
	internal static Race GetNextRace(Race p_race)
	{
		if (GameItemContainer.Instance == null)
		{
			return null;
		}

		Race nextRace = GameItemContainer.Instance.GetNextRace(p_race);
		if (nextRace == null || !PlayerItemContainer.Instance.HasPlayerItem(nextRace.ItemId))
		{
			return null;
		}

		return nextRace;
	}

	#region player progress related

	/// <summary>
	/// Gets the percentage of completion in the game. Uses global live configuration values. 
	/// </summary>
	/// <returns>totalPlayerProgress</returns>
	public static float GetPlayerTotalCompletionPercentage()
	{
		return GetPlayerTotalCompletionPercentage(RRMap.Instance.Configuration);
	}

	/// <summary>
	/// Gets the percentage of completion in the game.
	/// </summary>
	/// <returns>totalPlayerProgress</returns>
	public static float GetPlayerTotalCompletionPercentage(GlobalConfiguration p_config)
	{
		TotalProgress progress = GetPlayerTotalProgress();

		float playerTotalProgress = (p_config.CCGoldThrophiesWeight * progress.CalculateTrophyRatio())
			+ (p_config.CCProScoreWeight * (progress.ProScores / (float)progress.ProScoreTotal))
			+ (p_config.CCCarsUnlockedWeight * (progress.CarsUnlocked / (float)progress.CarsTotal))
			+ (p_config.CCUpgradesWeight * (progress.UpgradesUnlocked / (float)progress.UpgradesTotal));

		if (progress.HasAllGoldenAndProScores() && !Mathf.Approximately(progress.FuelTotal, 0))
		{
			playerTotalProgress += (progress.FuelRemaining / (float)progress.FuelTotal) * FUEL_ADDITIONAL_PERCENTAGE;
		}

		return playerTotalProgress;
	}

	/// <summary>
	/// Returns a TotalProgress object with aggregated information about the player's progress.
	/// </summary>
	public static TotalProgress GetPlayerTotalProgress()
	{
		TotalProgress progress = new TotalProgress();
		List<Cup> cups = GameItemContainer.Instance.GetItemsOfType<Cup>();

		for (int i = 0; i < cups.Count; i++)
		{
			progress.AddProgress(GetPlayerProgress(cups[i]));
		}

		return progress;
	}

	/// <summary>
	/// Gets a CupProgress object with the information about player's progress on a certain cup.
	/// </summary>
	/// <returns>The player progress.</returns>
	/// <param name="p_cup">Cup.</param>
	public static CupProgress GetPlayerProgress(Cup p_cup)
	{
		CupProgress progress = new CupProgress();
		List<Race> races = GameItemUtils.GetAllRacesInCup(p_cup);

		List<PlayerRace> playerRaceList = new List<PlayerRace>();
		races.ForEach((race) => {
			playerRaceList.Add(PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerRace>(race.ItemId));
		});

		int racesPlayedCounter = 0;

		for (int i = 0; i < playerRaceList.Count; i++)
		{
			PlayerRace pRace = playerRaceList[i];
			Race race = races[i];
			City city = GameItemContainer.Instance.GetGameItem<City>(race.CityId);

			//Check the positions of the races on the cup
			if (pRace != null)
			{
				switch (pRace.BestPosition)
				{
					case 1:
						progress.FirstPlaces++;
						break;
					case 2:
						progress.SecondPlaces++;
						break;
					case 3:
						progress.ThirdPlaces++;
						break;
					case 4:
						progress.FourthPlaces++;
						break;
					case 5:
						progress.FifthPlaces++;
						break;
				}
			}

			//For each bonus city there's also an extra champion
			if (city.IsBonus)
			{
				progress.CarsTotal++;
				progress.UpgradesTotal++;

				if (pRace != null && pRace.BestPosition == 1)
				{
					progress.CarsUnlocked++;
				}

				if (pRace != null && pRace.BestPosition >= 1 && pRace.BestPosition <= PlayerItemValidator.MIN_BONUS_RACE_POSITION_REQUIREMENT)
				{
					progress.UpgradesUnlocked++;
				}
			}
			else
			{
				//Pro scores
				progress.ProScoreTotal++;

				//Fuels
				progress.FuelTotal += TOTAL_FUEL_PER_RACE;

				if (pRace != null)
				{
					progress.FuelRemaining += pRace.FuelRemaining;

					if (pRace.HasProScore)
					{
						progress.ProScores++;
					}

					if (pRace.BestPosition == 1)
					{
						racesPlayedCounter++;
					}
				}
			}
		}

		//Since this is the chapter completion progress there's also an extra champion at the end of the cup
		//but no upgrade here since it's the final race, let's just consider 100%
		progress.CarsTotal++;
		progress.RaceCount = races.Count;

		//Check the number of races played to determine if you have one more car
		if (racesPlayedCounter >= progress.RaceCount - 1)
		{
			progress.CarsUnlocked++;
		}

		return progress;
	}

	/// <summary>
	/// Determines whether the given cup has been completed with good pro scores.
	/// </summary>
	/// <returns><c>true</c> if the given cup has been completed; otherwise, <c>false</c>.</returns>
	/// <param name="p_cupId">Cup id.</param>
	/// <param name="p_cup">Cup.</param>
	public static bool HasCompletedCupPro(string p_cupId, out Cup p_cup)
	{
		p_cup = GameItemContainer.Instance.GetGameItem<Cup>(p_cupId);
		if (p_cup == null)
		{
			return false;
		}

		return HasCompletedCupPro(p_cup);
	}

	/// <summary>
	/// Determines if the given cup has been completed pro.
	/// </summary>
	/// <returns><c>true</c> if the given cup has been completed; otherwise, <c>false</c>.</returns>
	/// <param name="p_cup">Cup.</param>
	public static bool HasCompletedCupPro(Cup p_cup)
	{
		CupProgress progress = GetPlayerProgress(p_cup);
		return HasCompletedCupPro(progress.RaceCount, progress.FirstPlaces, progress.ProScores, 
			progress.ProScoreTotal, progress.CarsUnlocked, progress.CarsTotal, 
			progress.UpgradesUnlocked, progress.UpgradesTotal);
	}

	/// <summary>
	/// Determines if the given cup has been completed pro.
	/// </summary>
	/// <returns><c>true</c> if the given cup has been completed; otherwise, <c>false</c>.</returns>
	public static bool HasCompletedCupPro(int p_raceCount, int p_goldTrophies, int p_proScores, int p_proScoresTotal, 
		int p_carsUnlocked, int p_carsTotal, int p_upgradesUnlocked, int p_upgradesTotal)
	{
		bool goldenTrophies = p_goldTrophies == p_raceCount;
		bool goodScores = p_proScores == p_proScoresTotal;
		bool cars = p_carsUnlocked == p_carsTotal;
		bool upgrades = p_upgradesUnlocked == p_upgradesTotal;

		return goldenTrophies && goodScores && cars && upgrades;
	}

	/// <summary>
	/// Determines whether the player has completed every cup pro.
	/// </summary>
	public static bool HasCompletedGame()
	{
		List<Cup> cups = GameItemContainer.Instance.GetItemsOfType<Cup>();
		for (int i = 0; i < cups.Count; i++)
		{
			if (!HasCompletedCupPro(cups[i]))
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Determines whether the given cup has been completed without taking into account the pro score.
	/// </summary>
	/// <returns><c>true</c> if the given cup has been completed; otherwise, <c>false</c>.</returns>
	/// <param name="p_cupId">identifier of the cup.</param>
	/// <param name="p_cup">found cup.</param>
	public static bool HasCompletedCup(string p_cupId, out Cup p_cup)
	{
		p_cup = GameItemContainer.Instance.GetGameItem<Cup>(p_cupId);
		if (p_cup == null)
		{
			return false;
		}

		return HasCompletedCup(p_cup);
	}

	/// <summary>
	/// Determines if the given cup has been completed.
	/// </summary>
	/// <returns><c>true</c> if the given cup has been completed; otherwise, <c>false</c>.</returns>
	/// <param name="p_cup">Cup.</param>
	public static bool HasCompletedCup(Cup p_cup)
	{
		CupProgress progress = GetPlayerProgress(p_cup);
		bool goldenTrophies = progress.FirstPlaces == progress.RaceCount;
		bool cars = progress.CarsUnlocked == progress.CarsTotal;
		bool upgrades = progress.UpgradesUnlocked == progress.UpgradesTotal;

		return goldenTrophies && cars && upgrades;
	}

	/// <summary>
	/// Determines if the player has finished all cups, even if in basic mode
	/// </summary>
	/// <returns><c>true</c> if the has finished game; otherwise, <c>false</c>.</returns>
	public static bool HasFinishedGame()
	{
		List<Cup> cups = GameItemContainer.Instance.GetItemsOfType<Cup>();
		for (int i = 0; i < cups.Count; i++)
		{
			if (!HasFinishedCup(cups[i]))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Determines if the given cup has been won
	/// </summary>
	/// <returns><c>true</c> if has finished cup; otherwise, <c>false</c>.</returns>
	/// <param name="p_cupId">The cup identifier.</param>
	/// <param name="p_cup">The cup instance.</param>
	public static bool HasFinishedCup(string p_cupId, out Cup p_cup)
	{
		p_cup = GameItemContainer.Instance.GetGameItem<Cup>(p_cupId);
		if (p_cup == null)
		{
			return false;
		}

		return HasFinishedCup(p_cup);
	}

	/// <summary>
	/// Determines if the given cup has been won
	/// </summary>
	/// <returns><c>true</c> if the given cup has been won; otherwise, <c>false</c>.</returns>
	/// <param name="p_cup">The cup instance.</param>
	public static bool HasFinishedCup(Cup p_cup)
	{
		List<Race> races = GameItemUtils.GetAllRacesInCup(p_cup);

		for (int i = 0; i < races.Count; i++)
		{
			Race race = races[i];
			City city = GameItemContainer.Instance.GetGameItem<City>(race.CityId);
			if (city.IsBonus)
			{
				continue;
			}

			PlayerRace playerRace = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerRace>(race.ItemId);
			if (playerRace == null)
			{
				return false;
			}

			if (playerRace.BestPosition <= 0 || playerRace.BestPosition > PlayerItemValidator.MIN_RACE_POSITION_REQUIREMENT)
			{
				return false;
			}
		}

		return true;
	}
	
	/// <summary>
	/// Checks if the player has a golden trophy for any cup
	/// </summary>
	public static bool HasAtLeastOneGoldenCity()
	{
		var playerCities = PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerCity>();
		for (int i = 0; i < playerCities.Count; i++)
		{
			var cityInfo = GameItemContainer.Instance.GetGameItem<City>(playerCities[i].BaseGameItemId);
			if (cityInfo.ItemId.Contains("tutorial"))
			{
				continue;
			}
			if (cityInfo.IsBonus)
			{
				continue;
			}

			if (IsCityGolden(cityInfo))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Determines whether the player has at least one bonus city.
	/// </summary>
	public static bool HasAtLeastOneBonusCity()
	{
		var playerCities = PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerCity>();
		for (int i = 0; i < playerCities.Count; i++)
		{
			var cityInfo = GameItemContainer.Instance.GetGameItem<City>(playerCities[i].BaseGameItemId);
			if (cityInfo.IsBonus)
			{
				return true;
			}
		}

		return false;
	}
	#endregion
}
