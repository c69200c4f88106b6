/*
 * Moves a car sideways across the track as a single offset value, either set directly or driven by
 * a decaying impulse from ApplyForce. Update must run each frame to advance the impulse and clamp
 * the offset within ±MaxOffset.
 */
using UnityEngine;
using System;



public class CarLateralController {

	private float m_offset = 0;
	public float CurrentOffsetDelta { get; set; }
	/// <summary>
	/// A NaN or infinite offset is reset to zero on read, so callers always get a finite value.
	/// </summary>
	public float CurrentOffset { 
		get {
			if(float.IsInfinity(m_offset) || float.IsNaN(m_offset))
				m_offset = 0;
			return m_offset;
		}
	}
	private float m_maxOffset = 0;
	private float MaxOffset 
	{ 
		get {
			// Zero means not yet computed, so the lane-based limit is worked out lazily on first
			// use unless one of the Force methods has set it.
			if(m_maxOffset == 0) {
				m_maxOffset = (RRApplication.Instance.RaceDataManager.GetMaxNumberOfLanes() + 3 ) 
				* TrackManager.OFFSET_PER_LANE;
			}
			return m_maxOffset;
		}
	}

	private float m_lateralSpeed = 0;
	private float m_lateralAccel = 0;
	private float m_baseLateralAccel = 20;

	public Action OnImpulseFinish;

	public CarLateralController() {
		m_baseLateralAccel = 20;
	}

	public void ForceMinimumMaxOffset() {
		m_maxOffset = RRApplication.Instance.RaceDataManager.GetMinNumberOfLanes() * TrackManager.OFFSET_PER_LANE * 0.95f;
	}

	public void ForceMaxOffset(float p_offset) {
		m_maxOffset = p_offset;
	}

	public void SetCurrentOffset(float p_offset) {
		CurrentOffsetDelta = 0;
		m_offset = p_offset;
	}

	public void IncrementOffset(float p_offset) { 
		CurrentOffsetDelta += p_offset;
		m_offset += p_offset;
	}

	/// <summary>
	/// Deceleration is twice the force, so a force of 10 stops after 0.5 s and moves the offset
	/// 10*0.5 - 0.5*20*0.25 = 2.5 units.
	/// </summary>
	public void ApplyForce(float p_force) {
		m_lateralSpeed = p_force;
		m_baseLateralAccel = p_force * 2;
		m_lateralAccel = m_baseLateralAccel * -1;
	}

	public void Update() { 
		if(m_lateralSpeed != 0) {
			m_offset += m_lateralSpeed * TimeManager.deltaTime;
			m_lateralSpeed += m_lateralAccel * TimeManager.deltaTime;

			// The impulse ends once speed has crossed zero and taken the sign of the acceleration,
			// so a force of zero never starts one.
			if(m_lateralSpeed < 0 && m_lateralAccel < 0 || m_lateralSpeed > 0 && m_lateralAccel > 0) {
				m_lateralSpeed = m_lateralAccel = 0;
				OnImpulseFinish.SafeCall();
			}
		}


		m_offset = Mathf.Clamp(m_offset, -MaxOffset, MaxOffset);
	}

	private float GetMaxOffset() {
		return (RRApplication.Instance.Track.GetNumberOfLanes() + 2) * TrackManager.OFFSET_PER_LANE;
	}

}
