/*
 * Moves a transform along the last baked spline at the reference car's speed each frame, which
 * defaults to the player car. It tracks the position as a looping percent and a distance. It also
 * keeps an unwrapped travelled percentage that counts laps. Initialize must be called first: it
 * loads the curve, sets the start point and registers with the minimap. Until then, Update makes
 * no moves.
 */
using System;
using UnityEngine;

public class CurvePosition : MonoBehaviour , ICurveEvaluator{
	[SerializeField] private Transform m_objectToMove;
	private BaseCar m_carToFollow;
	private float m_percent;
	private float m_percentageTravelled;
	private float m_distance;	
	private float m_startingOffset;
	private float m_forcedOffset;
	private int m_currentLap;
	private float m_nextLapPercentage;
	private float m_aproxLen;
	private bool m_initialized;
	private BakedCurve m_baked;

	public Action<int> onLapChange;

	public BaseCar ReferenceCar { get { return m_carToFollow; } set { m_carToFollow = value; } }
	public float CurrentPercent { get { return m_percent; } }
	public float CurrentDistance { get { return m_distance; } }
	public float TravelledPercentage { get { return m_percentageTravelled; } }
	public int CurrentLap { get { return m_currentLap; } }
	public bool IsInitialized { get { return m_initialized; } }

	public Vector3 GetPointAtCurvePercentOffset(float p_offset) {
		if(!m_initialized) return Vector3.zero;

		var percent = FixLoop(CurrentPercent + p_offset);
		return m_baked.GetPositionAt(percent);
	}

	public float GetCurrentSlope() { return m_baked.GetSlopeAt(CurrentPercent); }
	public float GetSlopeAt(float p_percent) { return m_baked.GetSlopeAt(p_percent); }
	public float GetCurrentCurvatureHorizontal() { return m_baked.GetCurvatureAt(CurrentPercent); }

	/// <summary>
	/// Wraps only once, so inputs between -1 and 2 land in range; for example, -0.1 becomes 0.9.
	/// </summary>
	public static float FixLoop(float p_percent) {
		if(p_percent > 1) p_percent--;
		if(p_percent < 0) p_percent++;
		return p_percent;
	}

	/// <summary>
	/// Forward distance around the loop from p_from to p_to; from 0.9 to 0.1 gives 1 - 0.8 = 0.2,
	/// from 0.1 to 0.3 gives 0.2.
	/// </summary>
	public static float LoopDistance(float p_from, float p_to) {
		return (p_from - p_to) <= 0 ? p_to - p_from : 1 - Mathf.Abs(p_to - p_from);
	}

	public Vector3 GetTangentAtCurvePercentOffset(float p_offset) {
		var percent = FixLoop(m_percent + p_offset);
		return m_baked.GetTangentAt(percent);
	}

	public void Initialize(float p_startingOffset, GameObject p_minimapModel) {
		
		if (m_objectToMove == null)
			m_objectToMove = transform;


		m_startingOffset = p_startingOffset;

		m_baked = RRApplication.Instance.Spline.LastBakedCurve;
		m_aproxLen = m_baked.CalculateLinearLength();

		m_percent = PercentageUtils.NormalizeRatio(RRApplication.Instance.RaceDataManager.RaceStartingPosition + m_startingOffset);


		// The travelled percentage starts at the starting offset rather than the track position,
		// so the first lap ends once a full 1.0 is covered from the grid.
		m_percentageTravelled = m_startingOffset;
		m_distance = m_aproxLen * m_percent;
		m_nextLapPercentage = 1;
		m_currentLap = 1;
		if(m_carToFollow == null) {
			m_carToFollow = RRApplication.Instance.Game.PlayerCar;
		}

		var sampler = gameObject.GetComponent<CurveSampler>();
		RRApplication.Instance.UI.Minimap.RegisterEvaluator(this, p_minimapModel, sampler != null);

		m_initialized = true;
	}

	public void ForceOffset(float p_offset) {
		m_forcedOffset = p_offset;
	}

	private void HandleOffsetChange(float p_offset) {
		if(!m_initialized) return;


		// A forced offset is added to this frame's movement only and cleared at the end, and the
		// distance wraps by one curve length at most.
		m_distance += (p_offset + m_forcedOffset);
		if(m_distance > m_aproxLen)
			m_distance -= m_aproxLen;

		m_percent = PercentageUtils.NormalizeRatio(PercentForDistance(m_distance, m_aproxLen));
		m_objectToMove.position = m_baked.GetPositionAt(m_percent);
		m_objectToMove.forward = m_baked.GetTangentAt(m_percent);

		//Raw offset without worrying about circuit loop
		var delta = PercentForDistance(p_offset + m_forcedOffset, m_aproxLen);
		m_percentageTravelled += delta;

		CheckLap();
		m_forcedOffset = 0;
	}

	void Update () {
		if(m_carToFollow != null) {
			// Speed times frame time is converted to curve units before it is added to the
			// distance.
			HandleOffsetChange( m_carToFollow.CurrentSpeed * TimeManager.deltaTime * TrackManager.UNIT_TO_OFFSET );
		}
	}

	private static float PercentForDistance(float p_distance, float p_length) {
		return p_distance / p_length;
	}

	public Transform GetTransform() { return transform; }
	public float GetCurrentPercent() { return m_percent; }

	/// <summary>
	/// Changes only the track position, not the travelled percentage, so lap counting is not
	/// affected.
	/// </summary>
	public void ForcePercent(float p_percent) {
		m_percent = PercentageUtils.NormalizeRatio(p_percent);
		m_distance = m_aproxLen * m_percent;
	}

	private void CheckLap() {
		// Advances at most one lap per call even if the travelled value jumps past several
		// thresholds.
		if(m_percentageTravelled >= m_nextLapPercentage) {
			m_currentLap++;
			m_nextLapPercentage++;
			onLapChange.SafeCall(m_currentLap);
		}
	}

	public float DistanceInMeters(float p_percent) {
		// A percent of the curve's linear length, divided by METERS_TO_CURVE_UNITS to get meters.
		return p_percent * (m_baked.CalculateLinearLength() / TrackManager.METERS_TO_CURVE_UNITS);
	}
}
