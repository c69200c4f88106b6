/*
 * Plays a clip of the Animation on the same object at once or twice its speed, forward from the
 * start or backward from the end (a clip already playing turns around where it is). The
 * "AndDeactivate" calls turn the object off once the backward play ends; "AndStopDeactivation"
 * cancels such a pending turn-off before playing forward.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class UIAnimationComponent : MonoBehaviour
{
    private Animation m_animation;
    private Coroutine m_deactivation;

    private Animation Anim
    {
        get
        {
            if (m_animation == null)
            {
                m_animation = GetComponent<Animation>();
            }
            return m_animation;
        }
    }

    public void PlayForward1x(string p_clipName)
    {
        Play(p_clipName, 1f);
    }

    public void PlayBackward1x(string p_clipName)
    {
        Play(p_clipName, -1f);
    }

    public void PlayBackward1xAndDeactivate(string p_clipName)
    {
        Play(p_clipName, -1f);
        DeactivateAfter(p_clipName);
    }

    public void PlayForward2xAndStopDeactivation(string p_clipName)
    {
        if (m_deactivation != null)
        {
            StopCoroutine(m_deactivation);
            m_deactivation = null;
        }
        Play(p_clipName, 2f);
    }

    public void PlayBackward2xAndDeactivate(string p_clipName)
    {
        Play(p_clipName, -2f);
        DeactivateAfter(p_clipName);
    }

    private void Play(string p_clipName, float p_speed)
    {
        AnimationState v_state = Anim[p_clipName];
        if (!Anim.IsPlaying(p_clipName))
        {
            v_state.time = p_speed < 0f ? v_state.length : 0f;
        }
        v_state.speed = p_speed;
        Anim.Play(p_clipName);
    }

    private void DeactivateAfter(string p_clipName)
    {
        if (!gameObject.activeInHierarchy)
        {
            // An object already off plays nothing; it only has to stay off.
            gameObject.SetActive(false);
            return;
        }
        m_deactivation = StartCoroutine(DeactivateCR(p_clipName));
    }

    private IEnumerator DeactivateCR(string p_clipName)
    {
        while (Anim.IsPlaying(p_clipName))
        {
            yield return null;
        }
        m_deactivation = null;
        gameObject.SetActive(false);
    }
}
