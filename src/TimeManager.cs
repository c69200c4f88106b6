/*
 * The race clock: engine time that stands still while the race is paused. deltaTime is 0 and time
 * does not move while paused; Reset lifts a pause before the race scene is left or reloaded.
 */
using UnityEngine;

public static class TimeManager
{
	private static bool s_paused;
	private static float s_pauseStartTime;
	private static float s_pausedDuration;

	public static bool isPaused
	{
		get { return s_paused; }
	}

	public static float deltaTime
	{
		get { return s_paused ? 0f : Time.deltaTime; }
	}

	public static float time
	{
		get { return (s_paused ? s_pauseStartTime : Time.time) - s_pausedDuration; }
	}

	/// <summary>
	/// Pauses or resumes the race clock (for the pause screen).
	/// </summary>
	public static void SetPaused(bool p_paused)
	{
		if (s_paused == p_paused)
		{
			return;
		}

		if (p_paused)
		{
			s_pauseStartTime = Time.time;
		}
		else
		{
			s_pausedDuration += Time.time - s_pauseStartTime;
		}
		s_paused = p_paused;
	}

	public static void Reset()
	{
		SetPaused(false);
	}
}
