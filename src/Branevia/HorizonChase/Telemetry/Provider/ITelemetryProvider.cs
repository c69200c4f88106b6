/*
 * Telemetry backend that initializes, submits events with a bool result, and shuts down.
 */
namespace Branevia.HorizonChase.Telemetry.Provider
{
	using Logging;
	using Model;

	public interface ITelemetryProvider
	{
		bool Initialize();
		bool SubmitEvent(TelemetryEvent p_evt);
		void Shutdown();
	}
}
