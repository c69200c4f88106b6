/*
 * Times laps against TimeManager.time and reports each lap and new best through the callbacks.
 * StartTimer must come first. LapTimer closes a lap and starts the next, and StopTimer records the
 * last lap and freezes the total.
 */
using UnityEngine;
using System;

public class LapTimeCounter {

	public Action<float, bool> onLapTime;
	public Action<float> onBestLapTime;

	private float m_startTime;
	private float m_lapStartTime;
	private float m_bestLapTime;
	private float m_totalTime;
	private float m_lastLapTime;
	public float BestLapTime {get{ return m_bestLapTime; }}
	public float LastLapTime{get{ return m_lastLapTime;}}
	public float CurrentLapTime { get {
			return TimeManager.time - m_lapStartTime;
		}
	}

	public float TotalTime { get {
			// A total of -1 means the race is still running, so the total is computed live.
			return m_totalTime != -1f ? m_totalTime : CalculateTotalTime();
		}
	}

	public void StartTimer() {
		m_startTime = m_lapStartTime = TimeManager.time;
		// Starting at infinity makes the first completed lap always become the best.
		m_bestLapTime = float.PositiveInfinity;
		m_totalTime = -1f;
	}

	public float LapTimer() {
		float time = CurrentLapTime;
		m_lastLapTime = time;
		m_lapStartTime = TimeManager.time;
		CheckBestTime(time);
		// The flag is true when this lap set or equalled the best time.
		onLapTime.SafeCall(time, time == m_bestLapTime);
		return time;
	}

	public float StopTimer() {
		float time = CurrentLapTime;
		// The lap start is not reset here, so CurrentLapTime keeps growing after the stop.
		m_totalTime = CalculateTotalTime();
		CheckBestTime(time);
		onLapTime.SafeCall(time, time == m_bestLapTime);
		return time;
	}

	private void CheckBestTime(float p_time) {
		if(p_time < m_bestLapTime) {
			m_bestLapTime = p_time;
			onBestLapTime.SafeCall(m_bestLapTime);
		}
	}


	private float CalculateTotalTime() {
		return TimeManager.time - m_startTime;
	}
}
