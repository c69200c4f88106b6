/*
 * Wraps an AudioSource handed out by a sound group so a caller can stop that one playback.
 */
using UnityEngine;
using Branevia.Logging;
using Branevia.DoctorAudio.View;

namespace Branevia.DoctorAudio
{
    public class PlayingSound
    {
        public AudioSource AudioSource;

        public PlayingSound(AudioSource p_audioSource)
        {
            AudioSource = p_audioSource;
        }

        public void Stop()
        {
            // Skips a source that was never set or has been destroyed.
            if (AudioSource != null) {
                AudioSource.Stop();
            }
        }
    }
}
