/*
 * Runs one race for the player. It resolves the race from the loaded scene, builds the player car,
 * and in Update waits for a pre-countdown delay and then a 3.1 s countdown before activating the
 * car. It then tracks race order and coins. The race ends either after the final lap, which scores
 * the result and saves the profile, or when fuel runs out, which records a failure. m_allCars is
 * ordered by race position with index 0 leading. Start must run before InitializePlayerCar and
 * StartGame, which use the car it creates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Branevia.DoctorAudio;

public class GameManager : MonoBehaviour
{
    private PlayerCar m_playerCar;
    
    private List<BaseCar> m_allCars;

    public System.Action onGameStart;
    public System.Action onGameEnd;
    public System.Action onResultsShown;

    public System.Action<int> onPlayerChangePosition;
    public System.Action OnOvertake;

    public bool HasGameStarted { get; private set; }
    public bool HasGameFinished { get; private set; }
    public bool HasResultShown { get; private set; }

    private int m_totalLaps;

    public PlayerCar PlayerCar { get { return m_playerCar; } }
    public int TotalLaps { get { return m_totalLaps; } set { m_totalLaps = value; } }

    /// <summary>
    /// RacePosition is 0-based, so the leader reports 1.
    /// </summary>
    public int PlayerPosition { get { return m_playerCar.RacePosition + 1; } }

    public bool HasNewScoreRecord;
    public bool HasNewTimeRecord;
    public int PrizeEarnedByPosition;
    public int RemainingFuel;
    
    public int EndPlayerPosition;
    public int PointsDiff;

    public string LastCarUnlockedId;

    private int m_numberOfCoinsCollected;

    public int NumberOfCoinsCollected {
        get { return m_numberOfCoinsCollected; }
    }

    private bool m_startTimers;
    private bool m_startCountdown;

    private float m_timeElapsed;

    private void Awake() {
        // The race is only filled in when none was set beforehand, using the scene name as the
        // item id; a race the player does not yet own is added to the profile.
        if (StaticData.Race == null) {
            var gameItem = GameItemContainer.Instance.GetGameItem(Application.loadedLevelName);
            if (gameItem != null) {
                StaticData.Race = gameItem as com.branevia.retroracers.model.item.game.race.Race;
                UserProfilePersistence.Instance.SetLastPlayedCup(StaticData.Race.CupId);
                if (!com.branevia.platform.PlayerItemContainer.Instance.HasPlayerItem(gameItem.ItemId)) {
                    UserProfilePersistence.Instance.AddPlayerRaceToUserProfile(
                            new com.branevia.retroracers.model.item.player.race.PlayerRace(StaticData.Race), true);
                }
            }
        }
    }
    // Use this for initialization
    void Start () {
        // The player car projects itself on the track through the CurvePosition beside the
        // reference sampler, and that sampler is also handed to the track below.
        CurveSampler referenceSampler = ComponentFactory<CurveSampler>.Get(transform);
        CurvePosition referenceProjectionPosition = referenceSampler.gameObject.GetComponent<CurvePosition>();
        m_playerCar = new PlayerCar(referenceProjectionPosition);
        m_playerCar.View = ComponentFactory<PlayerCarTrackView>.Get(transform, false);
        m_playerCar.OnLapChange += HandlePlayerLapChange;
        m_totalLaps = RRApplication.Instance.RaceDataManager.Data.NumberOfLaps;
        m_numberOfCoinsCollected = 0;
        
        RRApplication.Instance.Track.ReferenceSampler = referenceSampler;
        RRApplication.Instance.UI.HUD.SetTotalLaps(m_totalLaps);

        // These flags drive the pre-race phases in Update; StartGame sets the first one.
        m_startTimers = false;
        m_startCountdown = false;
        m_timeElapsed = 0;

	}

    private void OnDestroy()
    {
        m_playerCar.OnLapChange -= HandlePlayerLapChange;
        m_playerCar.CarEngine.OnOutOfFuel -= OutOfFuelEndGame;
    }

    /// <summary>
    /// Halts the player car and marks the race finished without scoring, saving or raising
    /// onGameEnd.
    /// </summary>
    public void RetryOrQuitGame()
    {
        this.m_playerCar.LapTimes.StopTimer();
        this.m_playerCar.IsActive = false;
        HasGameFinished = true;
    }

    public void OutOfFuelEndGame()
    {
        // Running out of fuel after the finish, or a second time, does nothing.
        if (HasGameFinished)
            return;
        m_playerCar.LapTimes.StopTimer();
        m_playerCar.IsActive = false;
        HasGameFinished = true;

        DoctorAudio.StopAllSounds();

        RRApplication.Instance.UI.HUD.OutOfFuelFinish ();

        // Registered with true here, while OnGameEnd registers the completed time with false.
        UserProfilePersistence.Instance.RegisterRaceFinishedTime(m_playerCar.LapTimes.TotalTime, true);

        com.branevia.retroracers.model.item.player.race.PlayerRace playerRace;
        if (GetPlayerRace(StaticData.Race, out playerRace))
        {
            TelemetryManager.DispatchRaceFailed(playerRace.TimesRaced, RRApplication.Instance.Upgrades.ActiveUpgradesMask, false);
        }

        // A failed run still commits the profile, but no score, best time or position is updated.
        UserProfilePersistence.Instance.CommitProfile();
    }

    private void HandlePlayerLapChange(int p_newLap)
    {
        // The finish is the lap after the last one: with 3 laps, reaching lap 4 ends the race.
        if (p_newLap > m_totalLaps && !HasGameFinished)
        {
            // Unsubscribed first so a fuel-out during the finish cannot also run the failure path.
            m_playerCar.CarEngine.OnOutOfFuel -= OutOfFuelEndGame;
            m_playerCar.LapTimes.StopTimer();
            DoctorAudio.StopAllSounds();
            
            // SwitchCarPosition ignores swaps once HasGameFinished is true, so this captured
            // position stays final.
            EndPlayerPosition = PlayerPosition;
            HasGameFinished = true;
            m_playerCar.IsActive = false;
            Instantiate(RRApplication.Instance.Resources.ImageFlasherPrefab);
            // External listeners run before OnGameEnd, so score fields and record flags are not
            // yet updated when they are called.
            onGameEnd.SafeCall();
            OnGameEnd();
        }
    }

    /// <summary>
    /// Needs the car created in Start; the engine must be initialized before subscribing to its
    /// OnOutOfFuel.
    /// </summary>
    public void InitializePlayerCar() {
        var model = RRApplication.Instance.CarModelManager.GetPlayerModel();
        var motorSoundData = RRApplication.Instance.Resources.MotorSoundsData;
        var motorSound = motorSoundData.GetMotorSoundsForMotorType(model.MotorType);
        m_playerCar.SetBaseData(RRApplication.Instance.Resources.BasePlayerData);
        m_playerCar.SetMotorData(motorSound.MotorSounds, model.MinMotorPitch, model.MaxMotorPitch, motorSound.EngineMixerGroup);
        m_playerCar.SetCarModel(model);
        m_playerCar.InitializeEngine();
        m_playerCar.InitializeModel(model.ModelPrefab);
        m_playerCar.CarEngine.OnOutOfFuel += OutOfFuelEndGame;
    }
    
    public void StartGame() {

        TelemetryManager.Instance.CurrentRaceId = StaticData.Race.ItemId;
        TelemetryManager.Instance.CurrentCarId = RRApplication.Instance.CarModelManager.PlayerCarId;

        ConfigureCarPositions();

        m_startTimers = true;

        CurveSampler sampler = RRApplication.Instance.Track.ReferenceSampler;
        sampler.IsActive = true;

        // Grid positions are 1-based and the player starts behind every enemy: with 5 enemies it
        // is grid position 6.
        int positionOnGrid = RRApplication.Instance.EnemyCars.EnemyCarCount + 1;
        m_playerCar.Evaluator.Initialize(RRApplication.Instance.GridPositioner
                                                               .GetSplinePercentageForPosition(positionOnGrid + RRApplication.Instance.Configuration.AdditionalPlayerPositionFractionInGrid,
                                                                                               -sampler.ReferenceNodePercentage), 
                                         RRApplication.Instance.Resources.MinimapPrefabs.PlayerPrefab);
        m_playerCar.ForceLateralOffset(RRApplication.Instance.GridPositioner.GetCentralLateralOffset(positionOnGrid));

        RRApplication.Instance.UI.HUD.SetPosition(positionOnGrid);

        RRApplication.Instance.Track.TrackPlayerOffset = sampler.ReferenceNodePercentage;

        // Removed again in OnGameEnd.
        m_playerCar.OnCoinCollect += HandlePlayerCoinCollect;
        UserProfilePersistence.Instance.RegisterRaceStarted();
    }

    private bool GetPlayerRace(com.branevia.retroracers.model.item.game.race.Race p_race, out com.branevia.retroracers.model.item.player.race.PlayerRace p_playerRace)
    {
        if (p_race == null)
        {
            p_playerRace = null;
            return false;
        }

        p_playerRace = com.branevia.platform.PlayerItemContainer.Instance.GetPlayerItemByTypeId<com.branevia.retroracers.model.item.player.race.PlayerRace>(p_race.ItemId);

        return p_playerRace != null;
    }

    private void HandlePlayerCoinCollect()
    {
        // While fewer than the race's total coins have been counted, the ordinary sound plays;
        // once the count reaches the total, the shine sound plays. The counter itself is raised
        // only by RegisterCollectedCoin.
        if (m_numberOfCoinsCollected < StaticData.Race.NumberOfCoins) {
            DoctorAudio.Play("sfx_ui_getcoin");
        } else {
            DoctorAudio.Play("sfx_ui_trackcoinscaught_shine");
        }
    }

    private void OnGameEnd()
    {
        m_playerCar.OnCoinCollect -= HandlePlayerCoinCollect;

        AudioManager.Instance.SetResultsSnapshot();

        DoctorAudio.StopAllSounds();


        com.branevia.retroracers.model.item.player.race.PlayerRace playerRace;
        // Without a stored PlayerRace, nothing is scored, saved or committed, and the telemetry
        // ids stay set.
        if (!GetPlayerRace(StaticData.Race, out playerRace))
            return;
        
        com.branevia.retroracers.model.item.game.city.City city = GameItemContainer.Instance.GetGameItem<com.branevia.retroracers.model.item.game.city.City>(StaticData.Race.CityId);
        // Fuel scores 0 to 10 points, rounded up: a tank at 0.42 gives ceil(4.2) = 5, empty gives
        // 0, full gives 10. Bonus cities always give 0.
        this.RemainingFuel = city.IsBonus ? 0 : Mathf.Min(Mathf.CeilToInt(m_playerCar.FuelTank.FuelLevelNormalized * 10), 10);

        this.PrizeEarnedByPosition = PlayerItemValidator.GetTokensCollected(playerRace.BaseGameItemId, EndPlayerPosition);
        // The score sums position tokens, coins and fuel points; PointsDiff compares it with the
        // stored breakdown and can be negative.
        int score = PrizeEarnedByPosition + NumberOfCoinsCollected + RemainingFuel;
        int previousScore = playerRace.CoinsCollected + playerRace.TokensCollected + playerRace.FuelRemaining;
        this.PointsDiff = score - previousScore;
        // A best position of 0 or less counts as unset; a lower position number is better.
        if (playerRace.BestPosition <= 0 || playerRace.BestPosition > EndPlayerPosition)
            playerRace.BestPosition = EndPlayerPosition;
        HasNewTimeRecord = false;
        TimeSpan t = TimeSpan.FromSeconds(m_playerCar.LapTimes.TotalTime);
        // A stored best time under 0.01 s counts as unset, so the first finish always sets a
        // record.
        if (playerRace.BestTime < 0.01 || t.TotalSeconds < playerRace.BestTime)
        {
            HasNewTimeRecord = true;
            playerRace.BestTime = t.TotalSeconds;
        }

        RRApplication.Instance.UI.ResultsRewards.StoreFacebookScore(t.TotalSeconds);

        HasNewScoreRecord = false;
        // The stored breakdown is replaced only when the new total beats playerRace.Score; best
        // position and best time above are updated independently of this.
        if (score > playerRace.Score)
        {
            HasNewScoreRecord = true;
            playerRace.TokensCollected = PrizeEarnedByPosition;
            playerRace.CoinsCollected = NumberOfCoinsCollected;
            playerRace.FuelRemaining = RemainingFuel;
        }


        UserProfilePersistence.Instance.RegisterRaceFinishedTime(m_playerCar.LapTimes.TotalTime, false);
        UserProfilePersistence.Instance.SaveCurrent();
        PlayerItemValidator.Validate(false);
        PlayerItemValidator.ValidateProScore(StaticData.Race, PrizeEarnedByPosition, NumberOfCoinsCollected);
        UserProfilePersistence.Instance.UpdateCongratulations(StaticData.Race.CupId);

        SocialManager.Instance.ReportScore(UserProfilePersistence.Instance.UserProfile.NumberOfTokens);

        LastCarUnlockedId = UserProfilePersistence.Instance.LastCarUnlockedId;
        // An unlock whose id is cruiser, matched case-insensitively, is cleared both here and in
        // the profile.
        if (LastCarUnlockedId != null && LastCarUnlockedId.Equals("cruiser", StringComparison.OrdinalIgnoreCase))
        {
            UserProfilePersistence.Instance.LastCarUnlockedId = null;
            LastCarUnlockedId = null;
        }
        TelemetryManager.DispatchRaceCompleted(new RaceResultsData()
                                                    {
            CollectedCoinsRatio = ((float)NumberOfCoinsCollected / (float)StaticData.Race.NumberOfCoins), 
            RemainingFuelRatio = m_playerCar.FuelTank.FuelLevelNormalized, 
            PlayerPosition = this.EndPlayerPosition, 
            RaceTime = m_playerCar.LapTimes.TotalTime, 
            RaceTimesPlayed = playerRace.TimesRaced, 
            UpgradesUsed = RRApplication.Instance.Upgrades.ActiveUpgradesMask
        });
        // Telemetry ids are cleared only after the completion event has been sent with them.
        CleanTelemetryValues();
        UserProfilePersistence.Instance.SetHasFinishedFirstRace(true);

        UserProfilePersistence.Instance.CommitProfile();
    }

    public void NotifyResultsShown()
    {
        HasResultShown = true;
        this.PlayerCar.View.AnimController.StopAll();
        onResultsShown.SafeCall();
    }

    private void Update() {

        // Once started, the car is stepped each frame and the track view follows its speed. Before
        // that, and only after StartGame, elapsed time first counts to TimeBeforeRaceCountdown,
        // then resets and counts past 3.1 s to Activate. Activate sets HasGameStarted, so this
        // branch is skipped from then on.
        if (HasGameStarted) {
            m_playerCar.Update();
            RRApplication.Instance.Track.SetViewOffset(GetCarSpeed());
            

        } else {
            if (m_startTimers) {
                if (m_startCountdown) {
                    m_timeElapsed += TimeManager.deltaTime;
                    if (m_timeElapsed > 3.1f) {
                        Activate();
                    }
                } else {
                    m_timeElapsed += TimeManager.deltaTime;
                    if (m_timeElapsed > RRApplication.Instance.Configuration.TimeBeforeRaceCountdown) {
                        m_timeElapsed = 0;
                        m_startCountdown = true;
                        RRApplication.Instance.UI.HUD.StartCountdown();
                    }     

                }
            }            
            

        }



    }

    private void LateUpdate() {

        if (HasGameStarted) {
            m_playerCar.LateUpdate();
        }

    }


    /// <summary>
    /// Ends the race as a finish at the given position, with coins set to the race total or half of
    /// it; integer division rounds down, so 7 becomes 3.
    /// </summary>
    private void DebugForceEndGame(int p_playerPosition, bool p_halfCoins = true)
    {
        EndPlayerPosition = p_playerPosition;
        m_numberOfCoinsCollected = StaticData.Race.NumberOfCoins;
        if (p_halfCoins)
            m_numberOfCoinsCollected /= 2;
        m_playerCar.CarEngine.OnOutOfFuel -= OutOfFuelEndGame;
        m_playerCar.LapTimes.StopTimer();
        DoctorAudio.StopAllSounds();

        HasGameFinished = true;
        m_playerCar.IsActive = false;
        Instantiate(RRApplication.Instance.Resources.ImageFlasherPrefab);
        onGameEnd.SafeCall();
        OnGameEnd();
    }

    public float GetCarSpeed() {
        return m_playerCar.CurrentSpeed;
    }

    private IEnumerator ActivateAfterFrames(int p_frames) {
        for (int i = 0; i < p_frames; i++) {
            yield return null;
        }

        Activate();
    }

    /// <summary>
    /// Coroutine form of the same timing Update uses: the pre-countdown delay, the HUD countdown,
    /// then Activate after 3.1 s.
    /// </summary>
    private IEnumerator StartGameCR() {
        yield return new WaitForSeconds(RRApplication.Instance.Configuration.TimeBeforeRaceCountdown);
        RRApplication.Instance.UI.HUD.StartCountdown();
        yield return new WaitForSeconds(3.1f);
        Activate();
    }

    /// <summary>
    /// Setting IsActive lets the car move; onGameStart listeners fire after both flags are set.
    /// </summary>
    private void Activate() {
        HasGameStarted = true;
        m_playerCar.IsActive = true;

        onGameStart.SafeCall();
    }

    private void ConfigureCarPositions() {
        SetAllCars(RRApplication.Instance.EnemyCars.EnemyCars, m_playerCar);
    }

    private IEnumerator RestartAfterSeconds(float p_seconds) {
        yield return new WaitForSeconds(p_seconds);

        Application.LoadLevel(Application.loadedLevel);
    }

    /// <summary>
    /// Enemies keep their list order as positions 0 to n-1 and the player is placed last at
    /// position n, matching the grid slot StartGame assigns.
    /// </summary>
    public void SetAllCars(List<EnemyCar> p_enemyCars, BaseCar p_playerCar)
    {
        m_allCars = new List<BaseCar>();
        int i = 0;
        for (i = 0; i < p_enemyCars.Count; i++)
        {
            m_allCars.Add(p_enemyCars[i]);
            p_enemyCars[i].RacePosition = i;
        }

        m_allCars.Add(p_playerCar);
        p_playerCar.RacePosition = i;
    }

    /// <summary>
    /// Keys must be the positions 0 to Count-1, since the Dictionary indexer throws
    /// KeyNotFoundException for a missing key. With p_resetList false, the list is overwritten in
    /// place and must already hold at least Count cars. RacePosition is not updated in either case.
    /// </summary>
    public void SetOrder(Dictionary<int, BaseCar> p_carOrder, bool p_resetList = true)
    {
        if (p_resetList)
            m_allCars = new List<BaseCar>();

        for (int i = 0; i < p_carOrder.Count; i++)
        {
            if (p_resetList)
                m_allCars.Add(p_carOrder[i]);
            else
                m_allCars[i] = p_carOrder[i];
        }

    }

    /// <summary>
    /// The passed car must be directly ahead: the two cars swap slots, and RacePosition is kept
    /// equal to the list index. Events report 1-based positions, so overtaking the car at index 2
    /// reports 3 for the passer and 4 for a passed player.
    /// </summary>
    public void SwitchCarPosition(BaseCar p_carThatPassed, BaseCar p_carThatWasPassed)
    {
        if (HasGameFinished)
            return;

        int passedCarPosition = p_carThatWasPassed.RacePosition;

        m_allCars[passedCarPosition] = p_carThatPassed;
        m_allCars[passedCarPosition + 1] = p_carThatWasPassed;

        p_carThatPassed.RacePosition = passedCarPosition;
        p_carThatWasPassed.RacePosition = passedCarPosition + 1;

        if (p_carThatWasPassed is PlayerCar)
            onPlayerChangePosition.SafeCall(passedCarPosition + 2);
        if (p_carThatPassed is PlayerCar)
        {
            onPlayerChangePosition.SafeCall(passedCarPosition + 1);
            OnOvertake.SafeCall();
        }
    }

    /// <summary>
    /// Returns null when the order has not been built yet or the index is past the last car.
    /// </summary>
    public BaseCar GetCarAtPosition(int p_index)
    {
        if (m_allCars == null || m_allCars.Count <= p_index)
        {
            Debug.Log("[GameManager] Cannot find find car at position " + p_index);
            return null;
        }

        return m_allCars[p_index];
    }

    /// <summary>
    /// Returns the car one place ahead, or null for the leader at position 0.
    /// </summary>
    internal BaseCar GetNextCar(int p_racePosition) {
        int carPos = p_racePosition - 1;
        if (carPos < 0)
            return null;
        return m_allCars[carPos];
    }

    internal void RegisterCollectedCoin() {
        m_numberOfCoinsCollected++;
    }

    private void CleanTelemetryValues() {
         TelemetryManager.Instance.CurrentRaceId = null;
         TelemetryManager.Instance.CurrentCarId = null;
    }
}
