/*
 * Sends telemetry events and tracks play sessions across pauses and restarts. A persistent
 * singleton MonoBehaviour is either created on first access or adopted in Awake. Start and the
 * pause and quit callbacks drive CheckSessionDuration, which keeps session start and stop times in
 * UserProfilePersistence. Each static Dispatch method fills an event builder from its arguments,
 * the current race and car ids and profile totals, then gives the built event to TelemetryService.
 * Race completion checks a persisted first-race flag, so the first finished race is reported
 * separately from later ones.
 */
using System;
using Branevia.HorizonChase.Services;

using Branevia.HorizonChase.Telemetry.Model;
using Branevia.HorizonChase.Telemetry.Helper;
using com.branevia.retroracers.model.item.player.car;
using com.branevia.platform;
using com.branevia.retroracers.model.item.player.upgrade;

using UnityEngine;

public class TelemetryManager : MonoBehaviour
{
    private string m_currentRaceId;
    private string m_currentCarId;

    #region Singleton instance.

    private static TelemetryManager m_instance = null;
    public static TelemetryManager Instance
    {
        get
        {
            // Reading Instance before any manager exists creates a new GameObject holding one, so
            // the static Dispatch methods work without scene setup.
            if (m_instance == null)
            {
                GameObject gameObject = new GameObject("TelemetryManager");
                m_instance = gameObject.AddComponent<TelemetryManager>();
            }
            return m_instance;
        }
    }

    void Awake()
    {
        // A second manager, whether placed in a scene or created later, removes its own component
        // and leaves the first one registered.
        if (m_instance != null && m_instance != this)
        {
            Destroy(this);
            return;
        }

        m_instance = this;
        // Passing the component keeps its GameObject alive across scene loads.
        DontDestroyOnLoad(this);
    }
    #endregion

    #region Monobehaviours

    private void Start()
    {
        // Start counts as the app running, so it either resumes the stored session or begins a new
        // one.
        CheckSessionDuration(true);
    }

    #endregion

    #region Properties
    public string CurrentRaceId
    {
        get
        {
            // Null or empty ids read as "Invalid", so events never carry an empty race or car id.
            return String.IsNullOrEmpty(m_currentRaceId) ? "Invalid" : m_currentRaceId;
        }
        set
        {
            m_currentRaceId = value;
        }
    }

    public string CurrentCarId
    {
        get
        {
            return String.IsNullOrEmpty(m_currentCarId) ? "Invalid" : m_currentCarId;
        }
        set
        {
            m_currentCarId = value;
        }
    }

    #endregion

    #region Unity Methods

    private void OnDestroy()
    {
        // Only the registered instance clears the static field, so a destroyed duplicate leaves
        // the live manager in place.
        if (Instance == this)
        {
            m_instance = null;
        }
    }

    #endregion

    private void OnApplicationPause(bool p_paused)
    {
        // Pausing records the stop time, and resuming checks whether the gap ends the old session.
        // App activation is tracked only on resume.
        CheckSessionDuration(!p_paused);

        if (!p_paused)
        {
            FacebookManager.Instance.TrackAppActivation();
        }
    }

    private void OnApplicationQuit()
    {
        // Quitting only stamps the stop time. The session is closed on a later launch if that
        // launch comes more than 15 minutes after it.
        CheckSessionDuration(false);
    }

    #region Session

    /// <summary>
    /// Session times are stored as UTC ticks. If the app is running and a session is recorded as
    /// running, a gap of more than 15 minutes since the last stop ends that session and starts a
    /// new one. A shorter gap continues the session without writing anything. With no running
    /// session, a new one begins.
    /// </summary>
    private void CheckSessionDuration(bool p_appRunning)
    {
        if (p_appRunning)
        {
            if (UserProfilePersistence.Instance.GetSessionRunning())
            {
                DateTime sessionStopped = new DateTime(UserProfilePersistence.Instance.GetSessionStopped(), DateTimeKind.Utc);
                DateTime curTime = DateTime.UtcNow;
                TimeSpan diff = curTime - sessionStopped;
                // For example, a session starts at 10:00, stops at 10:30 and resumes at 10:50 UTC.
                // The 20 minute gap exceeds 15, so SessionEnded reports 1800 seconds, measured up
                // to the stop time rather than to now.
                if (diff.TotalMinutes > 15)
                {
                    DateTime sessionStarted = new DateTime(UserProfilePersistence.Instance.GetSessionStarted(), DateTimeKind.Utc);
                    DispatchSessionEnded((int)(sessionStopped - sessionStarted).TotalSeconds, UserProfilePersistence.Instance.GetSessionRaceCount());
                    // Start and stop are both reset to now, so the new session begins with zero
                    // length.
                    UserProfilePersistence.Instance.SetSessionStarted(DateTime.UtcNow.Ticks);
                    UserProfilePersistence.Instance.SetSessionStopped(DateTime.UtcNow.Ticks);
                    DispatchSessionStarted();
                }
            }
            else
            {
                UserProfilePersistence.Instance.SetSessionStarted(DateTime.UtcNow.Ticks);
                UserProfilePersistence.Instance.SetSessionStopped(DateTime.UtcNow.Ticks);
                DispatchSessionStarted();
            }
        }
        else
        {
            // Only the stop time is written, and the start time and running state are left alone.
            UserProfilePersistence.Instance.SetSessionStopped(DateTime.UtcNow.Ticks);
        }
    }

    #endregion

    #region PrivateMethods

    private int GetTotalRaceCount()
    {
        return UserProfilePersistence.Instance.UserProfile.TotalRaceCount;
    }

    private int GetTotalTokens()
    {
        return UserProfilePersistence.Instance.UserProfile.NumberOfTokens;
    }

    private int GetTotalRacedTime()
    {
        // Total race time is floored to a whole number, so 123.9 becomes 123.
        return Mathf.FloorToInt(UserProfilePersistence.Instance.UserProfile.TotalRaceTime);
    }
    #endregion

    #region PublicMethods
    /// <summary>
    /// These methods are static, but most of them read Instance, which creates the manager if none
    /// exists.
    /// </summary>
    public static void DispatchSessionStarted()
    {
        // The session start event carries no fields of its own.
        var e = new SessionStartedEvent.SessionStartedEventBuilder()
        {

        };
        TelemetryService.SubmitEvent(e.Build());
    }

    public static void DispatchSessionEnded(int p_gameplayTime, int p_raceCount)
    {
        var e = new SessionEndedEvent.SessionEndedEventBuilder()
        {
            SessionGameplayTime = p_gameplayTime,
            SessionRaceCount = p_raceCount
        };
        TelemetryService.SubmitEvent(e.Build());
    }

    public static void DispatchUpgradeUnlocked(string p_upgradeId)
    {
        var e = new UpgradeUnlockedEvent.UpgradeUnlockedEventBuilder()
        {
            GameRaceCount = Instance.GetTotalRaceCount(),
            RaceId = Instance.CurrentRaceId,
            UpgradeId = p_upgradeId  
        };
        TelemetryService.SubmitEvent(e.Build());
    }

    public static void DispatchCarUnlocked(string p_carId)
    {
        var e = new CarUnlockedEvent.CarUnlockedEventBuilder()
       {
           CarId = p_carId,
           GameRaceCount = Instance.GetTotalRaceCount(),
           RaceId = Instance.CurrentRaceId
       };
        TelemetryService.SubmitEvent(e.Build());
    }

    public static void DispatchCupCompleted(TelemetryCompletionType p_completionType, string p_cupId, int p_cupRaceCount, int p_cupTotalTime)
    {
        // Cup completion uses only its arguments and no manager state.
        var e = new CupCompletedEvent.CupCompletedEventBuilder()
        {
            CompletionType = p_completionType, 
            CupId = p_cupId, 
            CupRaceCount = p_cupRaceCount,
            CupTotalTime = p_cupTotalTime
        };
        TelemetryService.SubmitEvent(e.Build());
    }

    public static void DispatchCupUnlocked(string p_cupId)
    {
        var e = new CupUnlockedEvent.CupUnlockedEventBuilder()
        {
            RaceId = Instance.CurrentRaceId,
            CupId = p_cupId,
            GameRaceCount = Instance.GetTotalRaceCount()
        };
        TelemetryService.SubmitEvent(e.Build());
    }

	public static void DispatchGameCompleted(TelemetryCompletionType p_completionType){
		// GameTotalCoins is filled from the profile's token count, as in the race events.
		var e = new GameCompletedEvent.GameCompletedEventBuilder()
		{
            CompletionType = p_completionType,
            GameRaceCount = Instance.GetTotalRaceCount(),
            GameTotalCoins = Instance.GetTotalTokens(),
            GameTotalTime = Instance.GetTotalRacedTime()
		};
		TelemetryService.SubmitEvent(e.Build());
	}

    public static void DispatchFirstRaceCompleted(RaceResultsData p_resultData)
    {
        var e = new FirstRaceCompletedEvent.FirstRaceCompletedEventBuilder()
        {
            CarId = Instance.CurrentCarId,
            RaceId = Instance.CurrentRaceId, 
            GameRaceCount = Instance.GetTotalRaceCount(), 
            GameTotalCoins = Instance.GetTotalTokens(),
            PlayerPosition = p_resultData.PlayerPosition,
            RaceCoinsRatio = p_resultData.CollectedCoinsRatio,
            RaceRemainingFuel = p_resultData.RemainingFuelRatio,
            RaceTime = p_resultData.RaceTime,
            RaceTimesPlayed = p_resultData.RaceTimesPlayed,
            RaceUpgradesUsed = p_resultData.UpgradesUsed
        };
        TelemetryService.SubmitEvent(e.Build());
        // The first race is marked as done after the event is sent, so later completions go to
        // RaceCompleted.
        UserProfilePersistence.Instance.SetHasFinishedFirstRace(true);
    }

    public static void DispatchRaceCompleted(RaceResultsData p_resultData)
    {
        // Until the persisted flag is set, a completed race is reported as the first race instead,
        // and no RaceCompleted event is sent for it.
        if (UserProfilePersistence.Instance.UserProfile.HasFinishedFirstRace == false)
        {
            DispatchFirstRaceCompleted(p_resultData);
            return;
        }

        var e = new RaceCompletedEvent.RaceCompletedEventBuilder()
        {
            CarId = Instance.CurrentCarId,
            RaceId = Instance.CurrentRaceId, 
            GameRaceCount = Instance.GetTotalRaceCount(),
            GameTotalCoins = Instance.GetTotalTokens(),
            PlayerPosition = p_resultData.PlayerPosition,
            RaceCoinsRatio = p_resultData.CollectedCoinsRatio,
            RaceRemainingFuel = p_resultData.RemainingFuelRatio,
            RaceTime = p_resultData.RaceTime,
            RaceTimesPlayed = p_resultData.RaceTimesPlayed,
            RaceUpgradesUsed = p_resultData.UpgradesUsed
        };
        TelemetryService.SubmitEvent(e.Build());
    }

    public static void DispatchRaceFailed(int p_raceTimesPlayed, int p_upgradesUsed, bool p_raceForfeit)
    {
        // Failed races carry no position or time, only the retry count, the upgrades used and
        // whether the race was forfeited.
        var e = new RaceFailedEvent.RaceFailedEventEventBuilder()
        {
            CarId = Instance.CurrentCarId,
            RaceId = Instance.CurrentRaceId, 
            GameRaceCount = Instance.GetTotalRaceCount(), 
            GameTotalCoins = Instance.GetTotalTokens(),
            RaceTimesPlayed = p_raceTimesPlayed,
            RaceUpgradesUsed = p_upgradesUsed,
            RaceForfeit = p_raceForfeit
        };
        TelemetryService.SubmitEvent(e.Build());
    }
    #endregion
}
