/*
 * Play-period bookkeeping kept in the profile for telemetry: start and stop times (UTC ticks),
 * whether a period is running and how many races were started in it.
 */
using System;

[Serializable]
public class ProfileTelemetryData
{
    public long SessionStartedTicks;
    public long SessionStoppedTicks;
    public bool SessionRunning;
    public int SessionRaceCount;

    public ProfileTelemetryData()
    {
    }

    public ProfileTelemetryData(ProfileTelemetryData p_other)
    {
        if (p_other != null)
        {
            SessionStartedTicks = p_other.SessionStartedTicks;
            SessionStoppedTicks = p_other.SessionStoppedTicks;
            SessionRunning = p_other.SessionRunning;
            SessionRaceCount = p_other.SessionRaceCount;
        }
    }
}
