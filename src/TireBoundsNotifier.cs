/*
 * Watches one tire: compares its distance from the middle of the road with the track's curb
 * bounds (lane edge, curb edge) and reports whenever it goes onto or off the curb or the dirt.
 */
using System;
using UnityEngine;

public class TireBoundsNotifier : MonoBehaviour
{
	public Action<bool, bool> onTireChanged;

	private float m_centerOfTheTrack;
	private bool m_initialized;
	private bool m_onCurb;
	private bool m_onDirt;

	public float CenterOfTheTrack
	{
		set { m_centerOfTheTrack = value; }
	}

	public void Init()
	{
		m_initialized = true;
		m_onCurb = false;
		m_onDirt = false;
		Check();
	}

	private void Update()
	{
		if (m_initialized)
		{
			Check();
		}
	}

	private void Check()
	{
		Vector2 bounds = RRApplication.Instance.Track.GetCurbBounds();
		float distance = Mathf.Abs(transform.position.x - m_centerOfTheTrack);
		bool onDirt = distance > bounds.y;
		bool onCurb = !onDirt && distance > bounds.x;

		if (onCurb != m_onCurb || onDirt != m_onDirt)
		{
			m_onCurb = onCurb;
			m_onDirt = onDirt;
			onTireChanged.SafeCall(onCurb, onDirt);
		}
	}
}
