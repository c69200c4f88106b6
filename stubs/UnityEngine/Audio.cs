/*
 * Stand-in for Unity's sound: AudioClip (an asset with a length), AudioSource and AudioMixerGroup.
 * No sound is made headless; a source keeps its settings and its play state: after Play it plays
 * for the clip's length (scaled by pitch, in unscaled time, as Unity's audio ignores timeScale)
 * unless it loops, and Stop, Pause or disabling it ends that.
 */
using UnityEngine.Audio;

namespace UnityEngine
{
    /// <summary>An asset (`<path>.json`, "$type":"AudioClip"): its length in seconds.</summary>
    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        [SerializeField]
        private AudioClip m_audioClip;

        [SerializeField]
        private AudioMixerGroup m_OutputAudioMixerGroup;

        [SerializeField]
        private float m_Volume = 1f;

        [SerializeField]
        private float m_Pitch = 1f;

        [SerializeField]
        private bool m_Loop;

        [SerializeField]
        private bool m_Mute;

        [SerializeField]
        private float m_SpatialBlend;

        private bool m_playing;
        private float m_endTime;

        public AudioClip clip
        {
            get { return m_audioClip; }
            set { m_audioClip = value; }
        }

        public AudioMixerGroup outputAudioMixerGroup
        {
            get { return m_OutputAudioMixerGroup; }
            set { m_OutputAudioMixerGroup = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
        }

        public float spatialBlend
        {
            get { return m_SpatialBlend; }
            set { m_SpatialBlend = Mathf.Clamp01(value); }
        }

        public bool isPlaying
        {
            get { return m_playing && (m_Loop || Time.unscaledTime < m_endTime); }
        }

        /// <summary>Starts the clip from its beginning; with no clip nothing plays.</summary>
        public void Play()
        {
            m_playing = m_audioClip != null && isActiveAndEnabled;
            if (m_playing)
            {
                m_endTime = Time.unscaledTime + m_audioClip.length / Mathf.Abs(m_Pitch);
            }
        }

        public void Stop()
        {
            m_playing = false;
        }

        public void Pause()
        {
            m_playing = false;
        }

        private void OnDisable()
        {
            m_playing = false;
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>A mixer group asset; only passed around and assigned to sources.</summary>
    public class AudioMixerGroup : Object
    {
    }
}
