/*
 * Kinds of telemetry event, covering races, unlocks, cups, game completion and sessions.
 */
namespace Branevia.HorizonChase.Telemetry.Model
{
	public enum TelemetryEventType
	{
		RaceCompleted,
		FirstRaceCompleted,
		RaceFailed,
		UpgradeUnlocked,
		CarUnlocked,
		CupUnlocked,
		CupCompleted,
		GameCompleted,
		SessionStarted,
		SessionEnded
	}
}
