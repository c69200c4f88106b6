/*
 * Legacy Animation helpers. RewindAndWaitPlayCR plays a clip from its start (Forward) or from its
 * end in reverse (Backward) at the given speed, and ends when the clip has stopped playing; run it
 * with StartCoroutine to wait for the clip.
 */
using System.Collections;
using UnityEngine;

public static class AnimationExtensionMethods
{
	public enum PlayDirection
	{
		Forward,
		Backward
	}

	public static IEnumerator RewindAndWaitPlayCR(this Animation p_anim, string p_clip, PlayDirection p_direction, float p_speed)
	{
		AnimationState state = p_anim[p_clip];

		if (p_direction == PlayDirection.Forward)
		{
			state.speed = p_speed;
			p_anim.Rewind(p_clip);
		}
		else
		{
			state.speed = -p_speed;
			state.normalizedTime = 1f;
		}

		p_anim.Play(p_clip);

		while (p_anim.IsPlaying(p_clip))
		{
			yield return null;
		}
	}
}
