/*
 * Fills the post-race results and rewards boards each time the object is enabled, reading from the
 * running game, StaticData.Race and the user profile. The results board is always filled. The
 * rewards board is filled unless the race's city is a bonus city, the car board only when a car id
 * was unlocked, and the upgrade board only when the profile has a pending upgrade. Each board's
 * next button is told which later boards exist. Helper lookups fall back to fixed values when
 * StaticData.Race is null, and button clicks are forwarded to a ResultsRewardsController.
 */
using System.Collections.Generic;
using com.branevia.retroracers.model;
using com.branevia.retroracers.model.item;
using UnityEngine;
using UnityEngine.UI;

public class ResultsRewardsView : BaseView
{
    [SerializeField]
    private ResultsComponent m_resultsComponent;
    [SerializeField]
    private CarRewardsComponent m_carRewardsComponent;
    [SerializeField]
    private UpgradeRewardsComponent m_upgradeRewardsComponent;
    [SerializeField]
    private RewardsComponent m_rewardsComponent;
    [SerializeField]
    private FacebookScoreHolder m_facebookHolder;
    [SerializeField]
    private Text m_leftTitle;
    [SerializeField]
    private Text m_totalNumberOfTokens;
    [SerializeField]
    private Text m_shareLocation;
    [SerializeField]
    private GameObject m_shareBaloon;

    public RewardsComponent RewardsComponent
    {
        get { return m_rewardsComponent; }
    }

    /// <summary>
    /// Null when the base controller is not a ResultsRewardsController.
    /// </summary>
    protected ResultsRewardsController m_controller
    {
        get
        {
            return base.m_controller as ResultsRewardsController;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Tells the game the results are shown before the boards read its state.
        RRApplication.Instance.Game.NotifyResultsShown();
        UpdateLocationTexts();

        bool bonusRace = IsBonusRace();
        bool carUnlocked = !string.IsNullOrEmpty(RRApplication.Instance.Game.LastCarUnlockedId);
        bool playerUpgraded = UserProfilePersistence.Instance.UserProfile.HasPendingUpgrade;

        bool showRewardOnFirstBoard = !bonusRace;
        SetResults(showRewardOnFirstBoard, carUnlocked, playerUpgraded);

        if (showRewardOnFirstBoard)
        {
            SetRewards(playerUpgraded, carUnlocked);
        }

        if (carUnlocked)
        {
            SetCarRewards(playerUpgraded, showRewardOnFirstBoard);
        }

        if (playerUpgraded)
        {
            SetUpgradeRewards(showRewardOnFirstBoard, !bonusRace);
        }
    }

    internal void StoreFacebookScore(double p_seconds)
    {
        m_facebookHolder.StoreFacebookScore(p_seconds);
    }

    internal void SetShareBaloonVisibility(bool p_visible)
    {
        m_shareBaloon.SetActive(p_visible);
    }

    /// <summary>
    /// Builds "cup - race" from the localized names, with the cup found through race.CupId, and
    /// uses the same text for the share label and the leaderboard header. Needs StaticData.Race to
    /// be set.
    /// </summary>
    internal void UpdateLocationTexts()
    {
        var race = StaticData.Race;
        var cup = GameItemContainer.Instance.GetGameItem<com.branevia.retroracers.model.item.game.cup.Cup>(race.CupId);
        string locationInfo = string.Format("{0} - {1}", TextLocalization.Localize(cup.ItemName), TextLocalization.Localize(race.ItemName));
        m_shareLocation.text = locationInfo;
        m_resultsComponent.SetLeaderboardHeaderText(locationInfo);
    }

    /// <summary>
    /// The podium uses the final position and total race time. When not logged in to Facebook, one
    /// local entry is added with the localized default name and no picture. When logged in, the
    /// list passed to SetScores stays empty here, and the leaderboard is set up through the
    /// Facebook holder by race id.
    /// </summary>
    private void SetResults(bool hasRewards, bool hasUnlockedCar, bool hasPendingUpgrade)
    {
        m_resultsComponent.SetNextButton(hasRewards, hasUnlockedCar, hasPendingUpgrade);
        m_resultsComponent.SetPodium(RRApplication.Instance.Game.EndPlayerPosition, RRApplication.Instance.Game.PlayerCar.LapTimes.TotalTime);
        List<FacebookScoreTransport> scoreList = new List<FacebookScoreTransport>();
        if (!FacebookManager.Instance.IsLoggedIn)
        {
            var name = TextLocalization.Localize("default_racer_name");
            var position = RRApplication.Instance.Game.EndPlayerPosition;
            var finish = RRApplication.Instance.Game.PlayerCar.LapTimes.TotalTime;
            Texture pic = null;
            scoreList.Add(new FacebookScoreTransport(name, position, finish, pic));
        }
        m_facebookHolder.SetupFacebookLeaderboard(StaticData.Race.ItemId);
        m_resultsComponent.SetScores(scoreList);
    }

    /// <summary>
    /// Points add the position prize, collected coins and remaining fuel; for example, 50 + 12 + 3
    /// = 65. Pro score requires both the full token prize and every coin on the track. Fuel is
    /// shown against a fixed maximum of 10.
    /// </summary>
    private void SetRewards(bool p_hasUpgrade, bool p_hasCarUnlock)
    {
        m_rewardsComponent.SetTitle(GetRaceName());
        m_rewardsComponent.SetCoinPlusValue(RRApplication.Instance.Game.PointsDiff);

        int position = RRApplication.Instance.Game.EndPlayerPosition;
        int positionRewards = RRApplication.Instance.Game.PrizeEarnedByPosition;
        int collectedCoins = RRApplication.Instance.Game.NumberOfCoinsCollected;
        int fuelReward = RRApplication.Instance.Game.RemainingFuel;
        int receivedPoints = positionRewards + collectedCoins + fuelReward;
        int possibleTokens = GetRaceTokens();
        int availableCoins = GetRaceCoins();
        int maxFuel = 10;
        int maxProScore = GetRaceProScore();
        bool proScore = positionRewards == possibleTokens && collectedCoins == availableCoins;
        m_rewardsComponent.SetProScore(proScore);

        m_rewardsComponent.SetPosition(position, positionRewards, possibleTokens);
        m_rewardsComponent.SetFuel(fuelReward, maxFuel);
        m_rewardsComponent.SetCoins(collectedCoins, availableCoins);
        m_rewardsComponent.SetTotalScore(receivedPoints, maxProScore);
        m_rewardsComponent.SetNewRecord(RRApplication.Instance.Game.HasNewScoreRecord);

        m_rewardsComponent.SetNextButton(p_hasUpgrade, p_hasCarUnlock);
    }

    /// <summary>
    /// Token prize plus coin count; for example, 100 and 20 give 120. Without a race this returns
    /// 0, while the token and coin helpers fall back to 100 and 20.
    /// </summary>
    private int GetRaceProScore()
    {
        if (StaticData.Race == null)
        {
            return 0;
        }
        return StaticData.Race.TokenPrize + StaticData.Race.NumberOfCoins;
    }

    private void SetCarRewards(bool p_hasUpgrade, bool p_hasRewards)
    {
        m_carRewardsComponent.SetNextButton(p_hasUpgrade, p_hasRewards);
        m_carRewardsComponent.SetTitle(GetRaceName());
        m_carRewardsComponent.SetCar(RRApplication.Instance.Game.LastCarUnlockedId);
    }

    /// <summary>
    /// Passes this object's own Animation component to the upgrade board.
    /// </summary>
    private void SetUpgradeRewards(bool p_hasRewards, bool p_showRewards)
    {
        m_upgradeRewardsComponent.SetTitle(GetRaceName());
        m_upgradeRewardsComponent.SetUpgrades(GetComponent<Animation>());
        m_upgradeRewardsComponent.SetShowRewards(p_showRewards);
    }

    private void SetTotal(int p_totalTokens)
    {
    }

    private void SetCollectedTokens(int p_amount)
    {
    }

    public void SetLeftTitle(bool isResults)
    {
        // Localizes the key "results" or "score".
        m_leftTitle.text = TextLocalization.Localize((isResults) ? "results" : "score");
    }

    internal void SetNumberOfTokens(int p_numberOfTokens)
    {
        m_totalNumberOfTokens.text = p_numberOfTokens.ToString();
    }

    public void OnFacebookClick()
    {
        m_controller.OnFacebookClick();
    }

    /// <summary>
    /// Hands this object's Animation component to the controller along with the share click.
    /// </summary>
    public void OnShareClick()
    {
        Animation baloonAnimation = GetComponent<Animation>();
        m_controller.OnShareClick(baloonAnimation);
    }

    /// <summary>
    /// False when no race is set; otherwise the IsBonus flag of the city found through the race's
    /// CityId.
    /// </summary>
    private bool IsBonusRace()
    {
        return StaticData.Race == null ? false : GameItemContainer.Instance.GetGameItem<com.branevia.retroracers.model.item.game.city.City>(StaticData.Race.CityId).IsBonus;
    }

    /// <summary>
    /// Returns the raw ItemName without localizing it, or a fixed string when no race is set.
    /// </summary>
    private string GetRaceName()
    {
        return StaticData.Race == null ? ("ThisOnlyWorksIfYouComeFromMapScene") : StaticData.Race.ItemName;
    }

    private int GetRaceCoins()
    {
        return  StaticData.Race == null ? 20 : StaticData.Race.NumberOfCoins;
    }

    private int GetRaceTokens()
    {
        return StaticData.Race == null ? 100 : StaticData.Race.TokenPrize;
    }
}
