/*
 * Stand-in for the Android binding layer of Google Play services (Com.Google.Android.Gms), whose
 * interfaces Result, ResultCallback, Stats and Stats_LoadPlayerStatsResult are in src/com/Google.
 * Nothing in the game calls these bindings; these are the types those interfaces name, empty, so
 * that they compile. They must be in the game's assembly, beside src/com/Google.
 */
namespace Com.Google.Android.Gms.Common.Api
{
	public class Status
	{
	}

	public class PendingResult<R>
	{
	}

	public class GoogleApiClient
	{
	}
}

namespace Com.Google.Android.Gms.Games.Stats
{
	public class Stats_LoadPlayerStatsResultObject
	{
	}

	public class PlayerStats
	{
	}
}
