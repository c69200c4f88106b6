/*
 * Race completion grade for telemetry; Invalid is 0, the default.
 */
namespace Branevia.HorizonChase.Telemetry.Helper
{
	public enum TelemetryCompletionType
	{
		Invalid,
		Completed,
		CompletedGold,
		CompletedPro
	}
}
