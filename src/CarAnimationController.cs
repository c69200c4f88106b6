/*
 * Plays a car's animations on the legacy Animation of its model. Each ECarAnimation maps to a clip
 * name, layer and weight; the shakes loop until stopped, the others play once. OverridePlay
 * restarts a clip that is already playing. A model without an Animation still keeps track of the
 * loops it was asked to play.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarAnimationController
{
	private static readonly Dictionary<ECarAnimation, CarAnimationInfo> s_infos = new Dictionary<ECarAnimation, CarAnimationInfo>
	{
		{ ECarAnimation.CollisionBack, new CarAnimationInfo("collision_back", 1) },
		{ ECarAnimation.CollisionFront, new CarAnimationInfo("collision_front", 1) },
		{ ECarAnimation.CollisionLeft, new CarAnimationInfo("collision_left", 1) },
		{ ECarAnimation.CollisionRight, new CarAnimationInfo("collision_right", 1) },
		{ ECarAnimation.DriftStartLeft, new CarAnimationInfo("drift_start_left", 2) },
		{ ECarAnimation.DriftStartRight, new CarAnimationInfo("drift_start_right", 2) },
		{ ECarAnimation.SelectCar, new CarAnimationInfo("select_car") },
		{ ECarAnimation.ShakeMedium, new CarAnimationInfo("shake_medium", 3, 0.6f) },
		{ ECarAnimation.ShakeStrong, new CarAnimationInfo("shake_strong", 3, 1f) },
		{ ECarAnimation.ShakeWeak, new CarAnimationInfo("shake_weak", 3, 0.3f) },
		{ ECarAnimation.SpinLeft, new CarAnimationInfo("spin_left", 2) },
		{ ECarAnimation.SpinRight, new CarAnimationInfo("spin_right", 2) },
	};

	private Animation m_animation;
	private HashSet<ECarAnimation> m_loops = new HashSet<ECarAnimation>();

	public CarAnimationController(Animation p_animation)
	{
		m_animation = p_animation;
	}

	private static bool IsLoop(ECarAnimation p_animation)
	{
		return p_animation == ECarAnimation.ShakeWeak || p_animation == ECarAnimation.ShakeMedium || p_animation == ECarAnimation.ShakeStrong;
	}

	public void Play(ECarAnimation p_animation)
	{
		if (IsLoop(p_animation))
		{
			m_loops.Add(p_animation);
		}

		if (m_animation == null)
		{
			return;
		}

		CarAnimationInfo info = s_infos[p_animation];
		AnimationState state = m_animation[info.AnimationName];
		state.layer = info.Layer;
		state.wrapMode = IsLoop(p_animation) ? WrapMode.Loop : WrapMode.Once;
		m_animation.Play(info.AnimationName);
		state.weight = info.Weight;
	}

	public void OverridePlay(ECarAnimation p_animation)
	{
		Stop(p_animation);
		Play(p_animation);
	}

	public void Stop(ECarAnimation p_animation)
	{
		m_loops.Remove(p_animation);
		if (m_animation != null)
		{
			m_animation.Stop(s_infos[p_animation].AnimationName);
		}
	}

	public bool IsPlaying(ECarAnimation p_animation)
	{
		if (m_animation == null)
		{
			return m_loops.Contains(p_animation);
		}
		return m_animation.IsPlaying(s_infos[p_animation].AnimationName);
	}

	public void StopAll()
	{
		m_loops.Clear();
		if (m_animation != null)
		{
			m_animation.Stop();
		}
	}
}
