/*
 * Recomputes the player's progress from stored race results and brings the user profile in line
 * with it. Validate totals the tokens earned and unlocks every affordable cup. Within those cups
 * it unlocks every affordable city, and each race that is first in its city or whose predecessor
 * was finished in the top five. It then grants prize cars, sets the pending-upgrade flag and
 * applies the classic tune, final car and pixel camera unlocks before saving the token total. The
 * steps share state only through the player item and profile singletons, so their order matters.
 */
using System.Collections.Generic;
using UnityEngine;
using com.branevia.retroracers.model.item.game;
using com.branevia.retroracers.model.item.game.cup;
using com.branevia.retroracers.model.item.game.city;
using com.branevia.retroracers.model.item.game.car;
using com.branevia.retroracers.model.item.game.race;
using com.branevia.retroracers.model.item.player.race;
using com.branevia.retroracers.model.item.player.cup;
using com.branevia.retroracers.model.item.player.city;
using com.branevia.retroracers.model.item.player.car;
using com.branevia.retroracers.model.item.player.upgrade;
using com.branevia.platform;

public static class PlayerItemValidator
{
    /// <summary>
    /// Worst best position that still unlocks the next race in a city, and the divisor that spreads
    /// a race's token prize over finishing positions.
    /// </summary>
    public const int MIN_RACE_POSITION_REQUIREMENT = 5;
    public const int MIN_BONUS_RACE_POSITION_REQUIREMENT = 3;

    public static void Validate(bool p_notifyChanges = true)
    {
        // One total, recomputed from race results, decides cup and city affordability and is saved
        // at the end.
        int tokens = GetUpdatedNumberOfTokens();
        ValidateCups(tokens);
        // Cars come after cups because the explorer check compares owned cups with all cups.
        // Unlocks come after cars because they look for the explorer car granted there.
        ValidateCars();
        ValidateUpgrades();
        ValidateUnlocks();

        UserProfilePersistence.Instance.SetNumberOfTokens(tokens, p_notifyChanges);
    }

    private static void ValidateUnlocks()
    {
        // Each unlock reports its achievement only when its flag flips from locked, so repeated
        // validation does not report again.
        if (PlayerItemUtils.HasFinishedGame() && ! UserProfilePersistence.Instance.UserProfile.ClassicTuneUnlockable.Unlocked)
        {
            UserProfilePersistence.Instance.SetClassicTuneUnlocked(true);
            SocialManager.Instance.ReportOstUnlockedAchievement();
        }

        // The final car counts as unlocked as soon as the player owns the explorer car.
        PlayerCarModel explorer = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerCarModel>("explorer");

        if (explorer != null && ! UserProfilePersistence.Instance.UserProfile.FinalCarUnlockable.Unlocked)
        {
            UserProfilePersistence.Instance.SetFinalCarUnlocked(true);
            SocialManager.Instance.ReportExplorerUnlockedAchievement();
        }

        if (PlayerItemUtils.HasCompletedGame() && ! UserProfilePersistence.Instance.UserProfile.PixelCameraUnlockable.Unlocked)
        {
            UserProfilePersistence.Instance.SetPixelCameraUnlocked(true);
            SocialManager.Instance.ReportRetroUnlockedAchievement();
        }
    }

    /// <summary>
    /// Gives the cars from player _cups and _bonus cities to the user profile.
    /// </summary>
    private static void ValidateCars()
    {
        bool gameCompleted = true;
        // Cleared on every pass before any car is granted.
        UserProfilePersistence.Instance.LastCarUnlockedId = null;
        // Granted unconditionally; GiveCar ignores it once owned and sends no telemetry for it.
        GiveCar("cruiser");

        List<Cup> cups = GameItemContainer.Instance.GetItemsOfType<Cup>();

        for (int i = 0; i < cups.Count; i++)
        {
            bool cupGolden = PlayerItemUtils.IsCupGolden(cups[i]);
            bool bonusGolden = PlayerItemUtils.IsBonusCityGolden(cups[i]);

            if (cupGolden)
            {
                GiveCar(cups[i].PrizeCar);
            }

            if (bonusGolden)
            {
                City bonusCity = GetBonusCity(cups[i]);
                GiveCar(bonusCity.PrizeCar);
            }

            // Stays true only if every cup has both a golden cup and a golden bonus city; with no
            // cups it stays true.
            gameCompleted &= cupGolden && bonusGolden;
        }

        if (gameCompleted)
        {
            List<PlayerCup> playerCups = PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerCup>();
            // Also requires owning as many player cups as there are cups.
            gameCompleted = gameCompleted && playerCups.Count == cups.Count;
        }

        if (gameCompleted)
        {
            GiveCar("explorer");
        }
    }


    private static void ValidateUpgrades()
    {
        int upgradesEarned = PlayerItemUtils.GetNumberOfDeservedUpgrades();
        int upgradesHad = PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerUpgrade>().Count;
        // Pending only when more upgrades are deserved than owned; equal counts clear the flag.
        bool pendingUpgrade = upgradesEarned > upgradesHad;

        UserProfilePersistence.Instance.SetPendingUpgrade(pendingUpgrade, false);
    }

    /// <summary>
    /// Returns the bonus city of the specified cup.
    /// </summary>
    private static City GetBonusCity(Cup cup)
    {
        for (int i = 0; i < cup.CityIds.Count; i++)
        {
            City city = GameItemContainer.Instance.GetGameItem<City>(cup.CityIds[i]);

            // The first bonus city in the cup's list is returned; null when none is a bonus city.
            if (city.IsBonus)
            {
                return city;
            }
        }

        return null;
    }

    /// <summary>
    /// Gives the car to the user profile.
    /// </summary>
    private static void GiveCar(string p_carId, bool p_save = true)
    {
        if (string.IsNullOrEmpty(p_carId))
        {
            return;
        }

        // Empty ids and owned cars return early, so granting the same car twice adds it once.
        if (PlayerItemContainer.Instance.HasPlayerItem(p_carId))
        {
            return;
        }

		if (! p_carId.Contains("cruiser"))
		{
			TelemetryManager.DispatchCarUnlocked(p_carId);
		}
        

        CarModel gameCar = GameItemContainer.Instance.GetGameItem<CarModel>(p_carId);
        Debug.Log("giving car: " + p_carId);
        PlayerCarModel playerCar = new PlayerCarModel(gameCar);

        UserProfilePersistence.Instance.AddPlayerCarModelToUserProfile(playerCar, p_save);
    }

    /// <summary>
    /// Gives the cup to the user profile if the player have the necessary tokens.
    /// </summary>
    private static bool ValidateCups(int tokens)
    {
        List<Cup> cup_items = GameItemContainer.Instance.GetItemsOfType<Cup>();
        bool _newItemValidated = false;

        for (int _index = 0; _index < cup_items.Count; _index++)
        {
            // A cup above the current total is skipped entirely, including its cities and races.
            if (cup_items[_index].TokenCost > tokens)
            {
                continue;
            }

            PlayerCup _playerCup = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerCup>(cup_items[_index].ItemId);

            if (_playerCup == null)
            {
                _newItemValidated = true;

                Cup _gameCup = cup_items[_index];
                _playerCup = new PlayerCup(_gameCup);

                UserProfilePersistence.Instance.AddPlayerCupToUserProfile(_playerCup);
                Debug.Log(string.Format("Giving PlayerCup:{0}", _gameCup.ItemId));
				TelemetryManager.DispatchCupUnlocked(_gameCup.ItemId);
            }

            // The call comes before || so it still runs when an earlier cup already set the flag.
            _newItemValidated = ValidateCities(cup_items[_index], tokens) || _newItemValidated;
        }

        return _newItemValidated;
    }

    /// <summary>
    /// Gives the city to the user profile if the player have the necessary tokens.
    /// </summary>
    private static bool ValidateCities(Cup cup, int p_tokens)
    {
        bool _newItemValidated = false;

        for (int _index = 0; _index < cup.CityIds.Count; _index++)
        {
            City _city = GameItemContainer.Instance.GetGameItem<City>(cup.CityIds[_index]);

            // A city above the token total is skipped with its races, even when its cup is owned.
            if (_city.TokenCost > p_tokens)
            {
                continue;
            }

            PlayerCity _playerCity = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerCity>(_city.ItemId);

            if (_playerCity == null)
            {
                _newItemValidated = true;
                _playerCity = new PlayerCity(_city);
                UserProfilePersistence.Instance.AddPlayerCityToUserProfile(_playerCity);
            }

            _newItemValidated = ValidateRaces(_city) || _newItemValidated;
        }

        return _newItemValidated;
    }

    /// <summary>
    /// Gives the race to the user profile if the player have the necessary tokens.
    /// </summary>
    private static bool ValidateRaces(City city)
    {
        bool _newItemValidated = false;

        for (int _index = 0; _index < city.RacesIds.Count; _index++)
        {
            Race _gameRace = GameItemContainer.Instance.GetGameItem<Race>(city.RacesIds[_index]);

            PlayerRace _playerRace = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerRace>(_gameRace.ItemId);

            if (_playerRace != null)
            {
                continue;
            }

            // Looks up the preceding race in the city's list. At index 0 the clamp yields the race
            // itself, which does not matter because index 0 unlocks unconditionally.
            Race _previousGameRace = GameItemContainer.Instance.GetGameItem<Race>(city.RacesIds[Mathf.Clamp(_index - 1, 0, city.RacesIds.Count)]);
            PlayerRace _previousPlayerRace = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerRace>(_previousGameRace.ItemId);

            // Needs the previous race owned with a best position from 1 to 5, where 0 counts as no
            // finish; best 5 qualifies, best 6 does not.
            bool _previousRaceQualifies = _previousPlayerRace != null && _previousPlayerRace.BestPosition != 0 && _previousPlayerRace.BestPosition <= MIN_RACE_POSITION_REQUIREMENT;

            if (_index == 0 || _previousRaceQualifies)
            {
                _newItemValidated = true;
                _playerRace = new PlayerRace(_gameRace);
                UserProfilePersistence.Instance.AddPlayerRaceToUserProfile(_playerRace);
            }
        }

        return _newItemValidated;
    }

    /// <summary>
    /// Gets the number of tokens earned with the specified race and position.
    /// </summary>
    public static int GetTokensCollected(string p_raceId, int p_position)
    {
        Race _race = GameItemContainer.Instance.GetGameItem<Race>(p_raceId);
        int _maxTokens = _race.TokenPrize;

        // Multiplication runs before integer division. With a prize of 10, position 1 gives 10,
        // position 3 gives 10 - 2*10/5 = 6, position 5 gives 2 and position 6 gives 0. Position 7
        // gives -2, clamped to 0, and a position below 1 is clamped to 10.
        return Mathf.Clamp(_maxTokens - (p_position - 1) * _maxTokens / MIN_RACE_POSITION_REQUIREMENT, 0, _maxTokens);
    }

    public static int GetUpdatedNumberOfTokens()
    {
        int _tokens = 0;
        List<PlayerRace> _playerRaces = PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerRace>();

        for (int _index = 0; _index < _playerRaces.Count; _index++)
        {
            // Each owned race adds its tokens, coins and remaining fuel; no races gives 0.
            _tokens += _playerRaces[_index].TokensCollected + _playerRaces[_index].CoinsCollected + _playerRaces[_index].FuelRemaining;
        }

        return _tokens;
    }

    public static void ValidateProScore(Race p_race, int p_tokensEarned, int p_coinsCollected)
    {
        // Requires exactly the full token prize and every coin in the race; anything else returns
        // without saving.
        if (p_tokensEarned != p_race.TokenPrize || p_coinsCollected != p_race.NumberOfCoins)
        {
            return;
        }

        PlayerRace _playerRace = PlayerItemContainer.Instance.GetPlayerItemByTypeId<PlayerRace>(p_race.ItemId);

        // An unowned race is ignored; otherwise the flag is set and the profile is saved at once.
        if (_playerRace != null)
        {
            _playerRace.HasProScore = true;
            UserProfilePersistence.Instance.SaveCurrent();
        }
    }
}
