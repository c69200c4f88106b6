/*
 * Plays one sound variant through pooled audio instances, using this component's own AudioSource
 * as the template for each play. Each Play overload first asks CheckPlayCount whether this frame's
 * limit allows another play. It then picks a volume and pitch from the configured ranges and hands
 * them to an instance taken from the DoctorAudio pool. The returned AudioSource belongs to that
 * pooled instance, and null means the per-frame limit refused the play.
 */
using Branevia.DoctorAudio.Pool;
using Branevia.Logging;
using UnityEngine;

namespace Branevia.DoctorAudio.View 
{
    [RequireComponent(typeof(AudioSource))]
    public class SoundVariation : MonoBehaviour 
    {
        //Selection Probability
        public float SelectionWeight = 1f;
        //Volume
        public float MinVolume = 0.7f;
        public float MaxVolume = 1f;
        //Pitch
        public float MinPitch = 1f;
        public float MaxPitch = 1f;

        /// <summary>
        /// Zero or negative means no per-frame limit; see CheckPlayCount.
        /// </summary>
        public int MaxCountPerFrame;

        private AudioSource m_audio;

        /// <summary>
        /// These hold the frame number and the count of plays in that frame; CheckPlayCount resets
        /// them the first time it runs in a new frame.
        /// </summary>
        private int m_lastFramePlayed;
        private int m_framePlayCount;

        private static ILogger m_logger = LoggerFactory.GetLogger("DoctorAudio::SoundVariation");

        private void Awake() 
        {
            m_audio = GetComponent<AudioSource>();

            if (m_audio == null) 
            {
                m_logger.LogWarning("Variation " + name + " has no AudioSource. Removing...");
                Destroy(this);
                return;
            }
        }

        /// <summary>
        /// With MaxCountPerFrame 2, the first two calls in a frame raise the count to 1 and 2 and
        /// return true; the third sees 2 &gt;= 2 and returns false until Time.frameCount changes.
        /// </summary>
        private bool CheckPlayCount()
        {
            if (MaxCountPerFrame <= 0)
            {
                return true;
            }

            if (m_lastFramePlayed != Time.frameCount)
            {
                m_lastFramePlayed = Time.frameCount;
                m_framePlayCount = 0;
            }

            if (m_framePlayCount >= MaxCountPerFrame)
            {
                return false;
            }

            ++m_framePlayCount;
            return true;
        }

        /// <summary>
        /// A random value is drawn only when MinVolume is below MaxVolume; equal or inverted bounds
        /// fall back to MinVolume, so Min 0.7 with Max 0.5 always plays at 0.7. GetPlayPitch
        /// follows the same rule.
        /// </summary>
        private float GetPlayVolume()
        {
            float volume = MinVolume;

            if (MinVolume != MaxVolume && MinVolume < MaxVolume)
            {
                volume = Random.Range(MinVolume, MaxVolume);
            }

            return volume;
        }

        private float GetPlayPitch()
        {
            float pitch = MinPitch;

            if (MinPitch != MaxPitch && MinPitch < MaxPitch) {
                pitch = Random.Range(MinPitch, MaxPitch);
            }

            return pitch;
        }
        
        public AudioSource Play(Vector3 p_position, bool p_looped = false) 
        {
            if (CheckPlayCount())
            {
                return Play3D(GetPlayVolume(), GetPlayPitch(), p_position, p_looped);
            }

            return null;
        }
        
        public AudioSource Play(Transform p_parent, bool p_looped = false) 
        {
            if (CheckPlayCount())
            {
                return Play3D(GetPlayVolume(), GetPlayPitch(), p_parent, p_looped);
            }

            return null;
        }
        
        /// <summary>
        /// The 2D path never loops.
        /// </summary>
        public AudioSource Play() 
        {
            if (CheckPlayCount())
            {
                return Play2D(GetPlayVolume(), GetPlayPitch());
            }

            return null;
        }
        
        /// <summary>
        /// Stops this component's own AudioSource, not the pooled sources returned by Play.
        /// </summary>
        public void Stop() 
        {
            m_audio.Stop();
        }



        private AudioSource Play2D(float p_volume, float p_pitch) 
        {
            DoctorAudioInstance instance = DoctorAudio.Instance.AudioPool.GetInstance();
            instance.PlaySound(m_audio, p_volume, p_pitch, false);
            return instance.Source;
        }



        private AudioSource Play3D(float p_volume, float p_pitch, Vector3 p_position, bool p_looped) 
        {
            DoctorAudioInstance instance = DoctorAudio.Instance.AudioPool.GetInstance();
            instance.PlaySound(m_audio, p_volume, p_pitch, p_looped, p_position);
            return instance.Source;
        }
        
        
        private AudioSource Play3D(float p_volume, float p_pitch, Transform p_parent, bool p_looped) 
        {
            DoctorAudioInstance instance = DoctorAudio.Instance.AudioPool.GetInstance();
            instance.PlaySound(m_audio, p_volume, p_pitch, p_looped, p_parent);
            return instance.Source;
        }
    }
}
