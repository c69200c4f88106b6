/*
 * The player's controls as two axes. Steering: the arrow keys, the HUD's left/right buttons and,
 * with a tilt scheme, the device tilt (a dead zone at the range start, full lock at its end).
 * Throttle: with the classic, second tilt and controller schemes the Up arrow, Space or the HUD
 * accelerator; with the auto-accelerate schemes and the first tilt scheme always on, unless the
 * Down arrow brakes. The scheme starts as the profile's and can be switched during the race.
 */
using UnityEngine;

public class InputHandler : MonoBehaviour
{
	[SerializeField]
	private MinMaxRange m_tiltUsableRange = new MinMaxRange(0.05f, 0.5f);
	[SerializeField]
	private float m_tiltMultiplier = 1f;

	private EInputType m_inputType;
	private bool m_acceleratorPressed;
	private bool m_leftPressed;
	private bool m_rightPressed;

	public bool EnableCameraTilt
	{
		get { return m_inputType == EInputType.Tilt1 || m_inputType == EInputType.Tilt2; }
	}

	public MinMaxRange TiltUsableRange
	{
		get { return m_tiltUsableRange; }
	}

	public float TiltMultiplier
	{
		get { return m_tiltMultiplier; }
	}

	private bool AutoAccelerates
	{
		get
		{
			return m_inputType == EInputType.AutoAccelerate1 || m_inputType == EInputType.AutoAccelerate2
				|| m_inputType == EInputType.AutoAccelerate3 || m_inputType == EInputType.Tilt1;
		}
	}

	private void Start()
	{
		EnableInputType(UserProfilePersistence.Instance.GetInputType());
	}

	public void EnableInputType(EInputType p_type)
	{
		m_inputType = p_type;
		m_acceleratorPressed = m_leftPressed = m_rightPressed = false;
	}

	/// <summary>
	/// HUD accelerator button held or released.
	/// </summary>
	public void OnAcceleratorPress(bool p_pressed)
	{
		m_acceleratorPressed = p_pressed;
	}

	/// <summary>
	/// HUD left button held or released.
	/// </summary>
	public void OnLeftPress(bool p_pressed)
	{
		m_leftPressed = p_pressed;
	}

	/// <summary>
	/// HUD right button held or released.
	/// </summary>
	public void OnRightPress(bool p_pressed)
	{
		m_rightPressed = p_pressed;
	}

	/// <summary>
	/// -1 (full left) to 1 (full right).
	/// </summary>
	public float GetHorizontalAxis()
	{
		float axis = 0f;
		if (Input.GetKey(KeyCode.LeftArrow) || m_leftPressed)
		{
			axis -= 1f;
		}
		if (Input.GetKey(KeyCode.RightArrow) || m_rightPressed)
		{
			axis += 1f;
		}

		if (axis == 0f && EnableCameraTilt)
		{
			float tilt = Input.acceleration.x * m_tiltMultiplier;
			float range = m_tiltUsableRange.RangeEnd - m_tiltUsableRange.RangeStart;
			if (range > 0f)
			{
				axis = Mathf.Sign(tilt) * Mathf.Clamp01((Mathf.Abs(tilt) - m_tiltUsableRange.RangeStart) / range);
			}
		}
		return axis;
	}

	/// <summary>
	/// Above 0 accelerates.
	/// </summary>
	public float GetVerticalAxis()
	{
		if (Input.GetKey(KeyCode.DownArrow))
		{
			return -1f;
		}
		if (AutoAccelerates || m_acceleratorPressed || Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.Space))
		{
			return 1f;
		}
		return 0f;
	}
}
