/*
 * A named sound for DoctorAudio: registers itself under its GameObject's name while it exists.
 * Play picks one of its child SoundVariations at random, by SelectionWeight, and returns the pooled
 * AudioSource that plays it (null when the group has no variation or the variation's per-frame
 * limit is reached), logging the group when one plays. Stop ends the group's sounds still playing.
 */
using System.Collections.Generic;
using Branevia.DoctorAudio.Pool;
using UnityEngine;

namespace Branevia.DoctorAudio.View
{
    public class SoundGroup : MonoBehaviour
    {
        private readonly List<SoundVariation> m_variations = new List<SoundVariation>();
        private bool m_registered;

        private void Awake()
        {
            m_registered = DoctorAudio.RegisterSoundGroup(this);
        }

        private void OnDestroy()
        {
            if (m_registered)
            {
                DoctorAudio.UnregisterSoundGroup(this);
            }
        }

        public AudioSource Play()
        {
            SoundVariation variation = PickVariation();
            return Played(variation != null ? variation.Play() : null);
        }

        public AudioSource Play(Vector3 p_position, bool p_looped)
        {
            SoundVariation variation = PickVariation();
            return Played(variation != null ? variation.Play(p_position, p_looped) : null);
        }

        public AudioSource Play(Transform p_parent, bool p_looped)
        {
            SoundVariation variation = PickVariation();
            return Played(variation != null ? variation.Play(p_parent, p_looped) : null);
        }

        public void Stop()
        {
            GetComponentsInChildren<SoundVariation>(true, m_variations);

            var templates = new HashSet<AudioSource>();
            for (int i = 0; i < m_variations.Count; i++)
            {
                m_variations[i].Stop();
                templates.Add(m_variations[i].GetComponent<AudioSource>());
            }

            foreach (DoctorAudioInstance instance in DoctorAudio.Instance.AudioPool.Instances)
            {
                if (instance.Source != null && !instance.IsFree && templates.Contains(instance.Template))
                {
                    instance.Source.Stop();
                }
            }
        }

        private AudioSource Played(AudioSource p_source)
        {
            if (p_source != null && p_source.isPlaying)
            {
                Debug.Log("[DoctorAudio] Playing " + name);
            }
            return p_source;
        }

        private SoundVariation PickVariation()
        {
            GetComponentsInChildren<SoundVariation>(false, m_variations);

            float total = 0f;
            for (int i = 0; i < m_variations.Count; i++)
            {
                total += m_variations[i].SelectionWeight;
            }

            float pick = Random.Range(0f, total);
            for (int i = 0; i < m_variations.Count; i++)
            {
                pick -= m_variations[i].SelectionWeight;
                if (pick < 0f)
                {
                    return m_variations[i];
                }
            }

            return m_variations.Count > 0 ? m_variations[m_variations.Count - 1] : null;
        }
    }
}
