/*
 * Moves and tilts a camera around its starting local pose to follow the player's car: a sideways
 * shift with yaw and roll driven by the car's lateral offset, a short forward or backward nudge
 * when acceleration or nitro switches, and optional roll from device tilt. Start caches the start
 * pose and hooks Initialize to the application's initialization event, and Update does nothing
 * until Initialize has stored the player view. Each offset method both reads and advances its own
 * timer, so each runs once per frame, and the rotation helpers read the lateral timer after
 * GetXOffset has moved it.
 */
using com.branevia.retroracers.model.item.game.car;
using com.branevia.retroracers.model.item.game.upgrade;
using com.branevia.retroracers.model.item.player.upgrade;
using com.branevia.retroracers.protocol.request.business.car;
using com.branevia.platform;
using System;
using UnityEngine;

public class CameraMovementController : MonoBehaviour
{
	#region inspector variables
	[SerializeField]
	private XOffsetSettings m_xOffsetSettings;

	[SerializeField]
	private ZOffsetSettings m_zOffsetSettings;

	[SerializeField]
	private ZOffsetSettings m_nitroOffsetSettings;

	[SerializeField]
	private RotationSettings m_yRotationSettings;

	[SerializeField]
	private RotationSettings m_zRotationSettings;
	#endregion

	private PlayerCarTrackView m_playerView;
	private Transform m_transform;

	private Vector3 m_startPosition;
	private Quaternion m_startRotation;

	private Quaternion m_leftRotation;
	private Quaternion m_rightRotation;
	private Quaternion m_leftZRotation;
	private Quaternion m_rightZRotation;

	//lateral movement
	private bool m_offsetting;
	/// <summary>
	/// Time into the lateral ease curve; it rises with deltaTime while the speed gate is on and
	/// falls while it is off, so the shift fades in and out along the same curve.
	/// </summary>
	private float m_lateralOffsetTime;
	private float m_lateralSign;

	//acceleration
	private bool m_accelerating;
	private float m_accelTime;
	private float m_accelSign;
	private bool m_acceleratedOnce;

	//nitro
	private bool m_nitroOn;
	private float m_nitroTime;
	private float m_nitroSign;

	private bool m_speedEnabled;
	private InputHandler m_inputHandler;

	private void Start()
	{
		RRApplication.Instance.onInitializationComplete += Initialize;

		m_transform = GetComponent<Transform>();
		m_startPosition = m_transform.localPosition;
		m_startRotation = m_transform.localRotation;

		m_offsetting = false;
		m_lateralOffsetTime = -1;
		m_lateralSign = -1;

		m_accelerating = false;
		// Starting past Duration makes ShouldApplyZOffset reject the Z nudge until the first
		// change in acceleration resets the timer to zero.
		m_accelTime = m_zOffsetSettings.Duration + 1;
		m_accelSign = 1;

		m_inputHandler = RRApplication.Instance.Input;
	}

	private void Initialize()
	{
		m_playerView = RRApplication.Instance.Game.PlayerCar.PlayerView;
	}

	private void Update()
	{
		if (m_playerView == null)
		{
			return;
		}

		// Until the car first accelerates the camera keeps its start pose; after that the latch
		// keeps updates running even with the throttle released.
		if (!m_acceleratedOnce && !m_playerView.Controller.IsAccelerating)
		{
			return;
		}

		if (!m_acceleratedOnce)
		{
			m_acceleratedOnce = true;
		}

		m_speedEnabled = m_playerView.Controller.CurrentSpeedKPH >= m_xOffsetSettings.EnableSpeed;

		float xOffset = GetXOffset();
		float zOffset = GetZOffset() + GetNitroOffset();

		// The nitro settings' lerp factor is used whenever the current nitro direction is enabled
		// in them, even when no nitro nudge is active; otherwise the Z settings' factor applies.
		float lerpFactor = (m_nitroOn && m_nitroOffsetSettings.EnableForward) ||
			(!m_nitroOn && m_nitroOffsetSettings.EnableBackward) ?
			m_nitroOffsetSettings.LerpFactor : m_zOffsetSettings.LerpFactor;

		Vector3 localPosition = m_transform.localPosition;
		localPosition.x = xOffset + m_startPosition.x;
		// X is set outright, already smoothed by the curve, while Z eases toward its target; with
		// a lerp factor of 2 at 60 fps each frame closes about 3.3% of the gap.
		localPosition.z = Mathf.Lerp(localPosition.z, zOffset + m_startPosition.z, TimeManager.deltaTime * lerpFactor);
		m_transform.localPosition = localPosition;

		Quaternion newYRotation = GetYRotation(-m_playerView.LateralOffset);
		Quaternion newZRotation = GetZRotation(m_playerView.LateralOffset);

		// Multiplying right to left applies the start rotation first, then yaw, then roll, all
		// about the parent's axes.
		Quaternion finalRotation = newZRotation * newYRotation * m_startRotation;

		if (m_inputHandler.EnableCameraTilt)
		{
			MinMaxRange range = m_inputHandler.TiltUsableRange;

			// Multiplying by minus the sign of the y reading flips x when y is zero or positive;
			// for example x 0.2 and y -0.9 give 0.2, which with TiltMultiplier 1 becomes -18
			// degrees of roll.
			float zRotation = Input.acceleration.x * -Mathf.Sign(Input.acceleration.y);
			zRotation = Mathf.Clamp(zRotation, -range.RangeEnd, range.RangeEnd);
			zRotation *= m_inputHandler.TiltMultiplier;

			finalRotation *= Quaternion.Euler(0, 0, zRotation * -90);
		}

		m_transform.localRotation = Quaternion.Lerp(m_transform.localRotation, finalRotation, TimeManager.deltaTime * 4);
	}

	/// <summary>
	/// Returns the position of the camera on the X axis.
	/// </summary>
	private float GetXOffset()
	{
		if (!m_xOffsetSettings.Enabled)
		{
			return 0;
		}

		if (m_offsetting != m_speedEnabled)
		{
			m_offsetting = m_speedEnabled;
			// Clamping instead of resetting lets a reversal mid-fade continue from the current
			// curve point rather than jump.
			m_lateralOffsetTime = Mathf.Clamp(m_lateralOffsetTime, 0, m_xOffsetSettings.EnableDuration);
			m_lateralSign = m_offsetting ? 1 : -1;
		}

		// For example a lateral offset of 50 with OffsetFactor 0.07 gives -3.5, within the default
		// MaxOffset of 10 once the curve reaches 1.
		float offset = -m_playerView.LateralOffset * m_xOffsetSettings.OffsetFactor;
		float movementFactor = m_xOffsetSettings.EnableSmoothness.Evaluate(m_lateralOffsetTime / m_xOffsetSettings.EnableDuration);

		m_lateralOffsetTime += TimeManager.deltaTime * m_lateralSign;

		return Mathf.Clamp(movementFactor * offset, -m_xOffsetSettings.MaxOffset, m_xOffsetSettings.MaxOffset);
	}

	/// <summary>
	/// Returns the position of the camera on the Z axis.
	/// </summary>
	private float GetZOffset()
	{
		if (m_accelerating != m_playerView.Controller.IsAccelerating)
		{
			m_accelerating = m_playerView.Controller.IsAccelerating;
			m_accelTime = 0;
			// Accelerating gives a negative sign, pulling the camera back along Z; releasing
			// pushes it forward. With the default Intensity 0.4 and flat curve that is 0.4 units
			// for 0.4 seconds.
			m_accelSign = m_accelerating ? -1 : 1;
		}

		if (!ShouldApplyZOffset())
		{
			return 0;
		}

		float offset = m_accelSign * m_zOffsetSettings.Intensity * m_zOffsetSettings.Movement.Evaluate(m_accelTime / m_zOffsetSettings.Duration);

		// Once the timer passes Duration, ShouldApplyZOffset rejects later frames, the offset
		// drops to zero and the lerp in Update eases the camera back.
		if (m_accelTime < m_zOffsetSettings.Duration)
		{
			m_accelTime += TimeManager.deltaTime;
		}

		return offset;
	}

	/// <summary>
	/// Returns the position of the camera on the Z axis.
	/// </summary>
	private float GetNitroOffset()
	{
		if (m_nitroOn != m_playerView.Controller.IsNitroOn)
		{
			m_nitroOn = m_playerView.Controller.IsNitroOn;
			m_nitroTime = 0;
			// Same pattern as the acceleration nudge, keyed on nitro switching.
			m_nitroSign = m_nitroOn ? -1 : 1;
		}

		if (!ShouldApplyNitroOffset())
		{
			return 0;
		}

		float offset = m_nitroSign * m_nitroOffsetSettings.Intensity * m_nitroOffsetSettings.Movement.Evaluate(m_nitroTime / m_nitroOffsetSettings.Duration);

		if (m_nitroTime < m_nitroOffsetSettings.Duration)
		{
			m_nitroTime += TimeManager.deltaTime;
		}

		return offset;
	}

	/// <summary>
	/// Returns the camera rotation on the Y axis.
	/// </summary>
	private Quaternion GetYRotation(float p_offset)
	{
		if (!m_yRotationSettings.Enable)
		{
			return Quaternion.Euler(0, 0, 0);
		}

		// For example an offset of 5 with MaxOffset 10 and MaxRotation 5 gives 2.5 degrees before
		// the shared lateral curve factor scales it.
		float rotation = Mathf.Clamp(p_offset / m_xOffsetSettings.MaxOffset, -1, 1) * m_yRotationSettings.MaxRotation;
		float rotationFactor = m_xOffsetSettings.EnableSmoothness.Evaluate(m_lateralOffsetTime / m_xOffsetSettings.EnableDuration);
		return Quaternion.Euler(0, rotation * rotationFactor, 0);
	}

	/// <summary>
	/// Returns the camera rotation on the Z axis.
	/// </summary>
	private Quaternion GetZRotation(float p_offset)
	{
		if (!m_zRotationSettings.Enable)
		{
			return Quaternion.Euler(0, 0, 0);
		}

		float rotation = Mathf.Clamp(p_offset / m_xOffsetSettings.MaxOffset, -1, 1) * m_zRotationSettings.MaxRotation;
		float rotationFactor = m_xOffsetSettings.EnableSmoothness.Evaluate(m_lateralOffsetTime / m_xOffsetSettings.EnableDuration);
		return Quaternion.Euler(0, 0, rotation * rotationFactor);
	}

	/// <summary>
	/// Determines whether the Z offset should be applied.
	/// </summary>
	private bool ShouldApplyZOffset()
	{
		if (m_accelerating && !m_zOffsetSettings.EnableForward)
		{
			return false;
		}

		if (!m_accelerating && !m_zOffsetSettings.EnableBackward)
		{
			return false;
		}

		if (m_accelTime > m_zOffsetSettings.Duration)
		{
			return false;
		}

		// Speed must be strictly above MinSpeed for the nudge to show.
		if (m_playerView.Controller.CurrentSpeedKPH <= m_zOffsetSettings.MinSpeed)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Determines whether the nitro offset should be applied.
	/// </summary>
	private bool ShouldApplyNitroOffset()
	{
		if (m_nitroOn && !m_nitroOffsetSettings.EnableForward)
		{
			return false;
		}

		if (!m_nitroOn && !m_nitroOffsetSettings.EnableBackward)
		{
			return false;
		}

		if (m_nitroTime > m_nitroOffsetSettings.Duration)
		{
			return false;
		}

		if (m_playerView.Controller.CurrentSpeedKPH <= m_nitroOffsetSettings.MinSpeed)
		{
			return false;
		}

		return true;
	}

	#region Nested classes

	/// <summary>
	/// Serializable so the inspector can edit it; EnableSpeed is compared with the car's speed in
	/// KPH.
	/// </summary>
	[Serializable]
	private class XOffsetSettings
	{
		public bool Enabled = true;
		public float EnableSpeed = 280;
		public AnimationCurve EnableSmoothness = AnimationCurve.EaseInOut(0, 0, 1, 1);
		public float EnableDuration = 2;
		public float OffsetFactor = 7f / 100;
		public float MaxOffset = 10;
	}

	[Serializable]
	private class ZOffsetSettings
	{
		public bool EnableForward;
		public bool EnableBackward;
		public float MinSpeed;
		/// <summary>
		/// The default flat curve at 1 holds the full Intensity for the whole Duration.
		/// </summary>
		public AnimationCurve Movement = AnimationCurve.Linear(0, 1, 1, 1);
		public float Intensity = 0.4f;
		public float Duration = 0.4f;
		public float LerpFactor = 2;
	}

	[Serializable]
	private class RotationSettings
	{
		public bool Enable = false;
		public float MaxRotation = 5;
	}

	#endregion
}
