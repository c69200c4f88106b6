/*
 * Drives the in-race HUD view. The race code pushes laps, position, nitro, revs and fuel; once the
 * countdown starts the controller also follows the player car (laps, lap times, nitro) and each
 * frame shows the race time and the speed in the player's unit. The view's buttons come back here:
 * steering and accelerator go to the input handler, nitro to the car, pause and resume stop and
 * restart the race clock, and the results buttons leave the race for the next scene.
 */
using System;
using System.Collections;
using Branevia.HorizonChase.UINavigation.Context;
using com.branevia.retroracers.model.item.game.race;
using UnityEngine;

public class HudController : BaseController
{
    /// <summary>
    /// Length of the view's "3-2-1_fast" clip, played before the race goes on after a pause.
    /// </summary>
    [SerializeField]
    private float m_resumeWaitTime = 3f;

    /// <summary>
    /// Time the finish is shown on the HUD before the results and rewards board opens.
    /// </summary>
    [SerializeField]
    private float m_resultsDelay = 2f;

    private PauseController m_pause;
    private int m_totalLaps;
    private int m_nitroCount;
    private bool m_nitroOn;
    private bool m_followingRace;

    protected override string m_path
    {
        get { return UIManager.ViewPath.HudView; }
    }

    protected HudView m_view
    {
        get { return base.m_view as HudView; }
    }

    private PlayerCar Car
    {
        get { return RRApplication.Instance.Game.PlayerCar; }
    }

    protected override void Start()
    {
        base.Start();

        // Made now, so that the pause menu has found its view by the first pause.
        m_pause = ComponentFactory<PauseController>.Get(transform);
    }

    /// <summary>
    /// The localized suffix of a race position ("st", "nd"...), from the keys _01 to _20.
    /// </summary>
    public static string GetOrdinal(int p_position)
    {
        return TextLocalization.Localize(Mathf.Min(p_position, 20).ToString("_0#"));
    }

    #region Race code to view
    public void SetTotalLaps(int p_totalLaps)
    {
        m_totalLaps = p_totalLaps;
        m_view.SetLaps(1, m_totalLaps);
    }

    public void SetPosition(int p_position)
    {
        SetPosition(p_position, false);
    }

    public void StartCountdown()
    {
        FollowRace();
        m_view.Call("_call_countdown");
    }

    public void OutOfFuelFinish()
    {
        m_view.Call("_call_out_of_fuel");
        ChangeNavContext(UINavContextId.ResultsScreen);
    }

    public void SetNitroCount(int p_count)
    {
        m_nitroCount = p_count;
        m_view.SetNitroCount(p_count);
    }

    public void PickUpNitroAnimation()
    {
        m_view.PickUpNitro();
    }

    public void SetRevCounter(float p_value)
    {
        m_view.SetRevCounter(p_value);
    }

    public void SetFuelGauge(float p_value)
    {
        m_view.SetFuelGauge(p_value);
    }

    /// <summary>
    /// Sends the nitro state again, for the nitro buttons of a newly chosen input type.
    /// </summary>
    public void UpdateNitroState()
    {
        m_view.SetNitroCount(m_nitroCount);
        m_view.PlayNitroAnimation(m_nitroOn, m_nitroCount > 0);
    }
    #endregion

    #region View to game
    internal void OnAcceleratorPress(bool p_pressed)
    {
        RRApplication.Instance.Input.OnAcceleratorPress(p_pressed);
    }

    internal void OnLeftPress(bool p_pressed)
    {
        RRApplication.Instance.Input.OnLeftPress(p_pressed);
    }

    internal void OnRightPress(bool p_pressed)
    {
        RRApplication.Instance.Input.OnRightPress(p_pressed);
    }

    internal void OnNitroPress(bool p_pressed)
    {
        if (p_pressed)
        {
            Car.DoNitro();
        }
    }

    internal void OnPauseClick()
    {
        if (RRApplication.Instance.Game.HasGameFinished)
        {
            return;
        }

        StopAllCoroutines();
        TimeManager.SetPaused(true);
        m_pause.Show();
        ChangeNavContext(UINavContextId.PauseMenu);
    }

    internal void OnResumeClick(float p_waitTime)
    {
        StopAllCoroutines();
        StartCoroutine(ResumeCR(p_waitTime));
    }

    /// <summary>
    /// Resumes from the pause menu through the view, which plays the countdown first.
    /// </summary>
    internal void Resume()
    {
        m_view.OnResumeClick(m_resumeWaitTime);
    }

    internal void OnNextResultsClick()
    {
        UserProfilePersistence v_profile = UserProfilePersistence.Instance;
        if (v_profile.ShouldLoadCongratsScene())
        {
            StaticData.CongratulationsCupId = v_profile.GetPendingCongrats();
            LoadingManager.LoadScene(EProjectScene.Congratulations, 0f, false);
        }
        else if (v_profile.ShouldLoadGameOverScene() && !v_profile.HasShownCreditsBeforeGameOver())
        {
            v_profile.SetShownCreditsBeforeGameOver(true);
            StaticData.IsLoadingCredits = true;
            LoadingManager.LoadScene(EProjectScene.Credits, 0f, false);
        }
        else if (v_profile.ShouldLoadGameOverScene())
        {
            LoadingManager.LoadScene(EProjectScene.GameOver, 0f, false);
        }
        else
        {
            Race v_nextRace = PlayerItemUtils.GetNextRace(StaticData.Race);
            if (v_nextRace == null)
            {
                LoadingManager.LoadScene(EProjectScene.Map, 0f, false);
                return;
            }

            StaticData.Race = v_nextRace;
            v_profile.SetLastPlayedCup(v_nextRace.CupId);
            LoadingManager.LoadScene(EProjectScene.Game, 0f, false);
        }
    }

    internal void OnMapResultsClick()
    {
        RRApplication.Instance.OnConfirmationClick(ConfirmationType.Quit);
    }

    internal void OnRetryClick()
    {
        RRApplication.Instance.OnConfirmationClick(ConfirmationType.Retry);
    }
    #endregion

    #region Race following
    private void FollowRace()
    {
        if (m_followingRace)
        {
            return;
        }

        m_followingRace = true;
        Car.OnLapChange += HandleLapChange;
        Car.OnNitro += HandleNitro;
        Car.LapTimes.onLapTime += HandleLapTime;
        Car.LapTimes.onBestLapTime += HandleBestLapTime;
        RRApplication.Instance.Game.onPlayerChangePosition += HandlePositionChange;
        RRApplication.Instance.Game.onGameEnd += HandleGameEnd;
    }

    private void Update()
    {
        GameManager v_game = RRApplication.Instance.Game;
        if (!v_game.HasGameStarted || v_game.HasGameFinished)
        {
            return;
        }

        Car.UpdateHUDValues();

        int v_minutes, v_seconds, v_millis;
        SplitTime(Car.LapTimes.TotalTime, out v_minutes, out v_seconds, out v_millis);
        m_view.SetCurrentTime(v_minutes, v_seconds, v_millis);

        float v_speed = Car.CurrentSpeedKPH;
        if (RRApplication.Instance.Configuration.ActivateSpeedMasking)
        {
            v_speed *= RRApplication.Instance.Configuration.SpeedMaskingFactor;
        }

        SpeedConverterUtils.SpeedUnity v_unity = UserProfilePersistence.Instance.UserProfile.FavoriteSpeedUnity;
        if (v_unity == SpeedConverterUtils.SpeedUnity.MilesPerHour)
        {
            v_speed = SpeedConverterUtils.ConvertSpeed(SpeedConverterUtils.SpeedUnity.KilometersPerHour, v_unity, v_speed);
        }
        m_view.SetSpeed(((int)v_speed).ToString(), v_unity.ToString().ToLower());

        if (m_nitroOn && !Car.IsNitroOn)
        {
            m_nitroOn = false;
            m_view.PlayNitroAnimation(false, m_nitroCount > 0);
        }
    }

    private void HandleLapChange(int p_lap)
    {
        if (p_lap <= m_totalLaps)
        {
            m_view.SetLaps(p_lap, m_totalLaps);
        }
    }

    private void HandleLapTime(float p_time, bool p_isBest)
    {
        int v_minutes, v_seconds, v_millis;
        SplitTime(p_time, out v_minutes, out v_seconds, out v_millis);
        m_view.SetLastLapTime(v_minutes, v_seconds, v_millis, p_isBest);
    }

    private void HandleBestLapTime(float p_time)
    {
        int v_minutes, v_seconds, v_millis;
        SplitTime(p_time, out v_minutes, out v_seconds, out v_millis);
        m_view.SetBestLapTime(v_minutes, v_seconds, v_millis);
    }

    private void HandleNitro(int p_remaining)
    {
        m_nitroOn = true;
        SetNitroCount(p_remaining);
        m_view.PlayNitroAnimation(true, p_remaining > 0);
    }

    private void HandlePositionChange(int p_position)
    {
        SetPosition(p_position, true);
    }

    private void HandleGameEnd()
    {
        StartCoroutine(ShowResultsCR());
    }

    private IEnumerator ShowResultsCR()
    {
        // The race results are computed right after the end event; the podium waits for them.
        yield return new WaitForSeconds(m_resultsDelay);

        GameManager v_game = RRApplication.Instance.Game;
        string v_ordinal = GetOrdinal(v_game.EndPlayerPosition);
        int v_minutes, v_seconds, v_millis;
        SplitTime(Car.LapTimes.TotalTime, out v_minutes, out v_seconds, out v_millis);

        m_view.SetPodiumPosition(v_game.EndPlayerPosition, v_ordinal);
        m_view.SetPodiumTime(v_minutes, v_seconds, v_millis);
        m_view.SetResultsPosition(v_game.EndPlayerPosition, v_ordinal);
        m_view.SetResultsTime(v_minutes, v_seconds, v_millis, v_game.EndPlayerPosition - 1);

        RRApplication.Instance.UI.ResultsRewards.Show();
        ChangeNavContext(UINavContextId.ResultsScreen);
    }

    private IEnumerator ResumeCR(float p_waitTime)
    {
        m_pause.Hide();
        yield return new WaitForSeconds(p_waitTime);

        TimeManager.SetPaused(false);
        ChangeNavContext(UINavContextId.Gameplay);
    }
    #endregion

    private void SetPosition(int p_position, bool p_showInfoText)
    {
        m_view.SetHUDPosition(p_position, GetOrdinal(p_position), p_showInfoText);
        m_view.UpdateSuffixList(p_position);
    }

    private static void SplitTime(float p_seconds, out int p_minutes, out int p_wholeSeconds, out int p_millis)
    {
        TimeSpan v_time = TimeSpan.FromSeconds(p_seconds);
        p_minutes = (int)v_time.TotalMinutes;
        p_wholeSeconds = v_time.Seconds;
        p_millis = v_time.Milliseconds;
    }

    internal static void ChangeNavContext(UINavContextId p_id)
    {
        if (UINavContextManager.Instance != null)
        {
            UINavContextManager.Instance.ChangeContext(p_id);
        }
    }
}
