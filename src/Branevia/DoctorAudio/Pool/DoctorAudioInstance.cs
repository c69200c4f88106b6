/*
 * One pooled AudioSource (a child of the AudioSourcePool object). PlaySound copies the template's
 * clip, mixer group and 3D settings, applies volume, pitch and looping, places the source (at the
 * pool for 2D sounds, at a position, or under a parent it follows) and plays it. The instance is
 * free again once its source has stopped playing.
 */
using UnityEngine;

namespace Branevia.DoctorAudio.Pool
{
    public class DoctorAudioInstance
    {
        private readonly Transform m_pool;

        public DoctorAudioInstance(Transform p_pool, int p_index)
        {
            m_pool = p_pool;

            var sourceObject = new GameObject("AudioSource_" + p_index);
            sourceObject.transform.SetParent(p_pool, false);
            Source = sourceObject.AddComponent<AudioSource>();
        }

        public AudioSource Source { get; private set; }

        /// <summary>The template the source last played from.</summary>
        public AudioSource Template { get; private set; }

        public bool IsFree
        {
            get { return !Source.isPlaying; }
        }

        public void PlaySound(AudioSource p_template, float p_volume, float p_pitch, bool p_looped)
        {
            Source.transform.SetParent(m_pool, false);
            Source.transform.localPosition = Vector3.zero;
            Play(p_template, p_volume, p_pitch, p_looped);
        }

        public void PlaySound(AudioSource p_template, float p_volume, float p_pitch, bool p_looped, Vector3 p_position)
        {
            Source.transform.SetParent(m_pool, false);
            Source.transform.position = p_position;
            Play(p_template, p_volume, p_pitch, p_looped);
        }

        public void PlaySound(AudioSource p_template, float p_volume, float p_pitch, bool p_looped, Transform p_parent)
        {
            Source.transform.SetParent(p_parent != null ? p_parent : m_pool, false);
            Source.transform.localPosition = Vector3.zero;
            Play(p_template, p_volume, p_pitch, p_looped);
        }

        private void Play(AudioSource p_template, float p_volume, float p_pitch, bool p_looped)
        {
            Template = p_template;
            Source.clip = p_template.clip;
            Source.outputAudioMixerGroup = p_template.outputAudioMixerGroup;
            Source.spatialBlend = p_template.spatialBlend;
            Source.mute = p_template.mute;
            Source.volume = p_volume;
            Source.pitch = p_pitch;
            Source.loop = p_looped;
            Source.Play();
        }
    }
}
