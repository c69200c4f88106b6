/*
 * Keeps one persistent audio manager that maps sound group names to SoundGroup objects and plays
 * or stops them through static calls. Awake claims the static instance, destroys any later copy,
 * moves itself to the scene root, builds a child pool object holding a DoctorAudioPool and
 * survives scene loads. Sound groups register and unregister under their name. Play looks a group
 * up, asks it for an AudioSource and wraps any returned source in a PlayingSound. Every static
 * method goes through Instance, so all of them except UnregisterSoundGroup throw a null reference
 * before Awake has run.
 */
using System.Collections.Generic;

using UnityEngine;
using Branevia.Logging;
using Branevia.DoctorAudio.Pool;
using Branevia.DoctorAudio.View;

namespace Branevia.DoctorAudio
{
    public class DoctorAudio : MonoBehaviour
    {
        private static readonly Branevia.Logging.ILogger m_logger = LoggerFactory.GetLogger("DoctorAudio");

        /// <summary>
        /// Set by the first Awake and cleared in OnDestroy.
        /// </summary>
        private static DoctorAudio m_instance;
        public static DoctorAudio Instance
        {
            get
            {
                return m_instance;
            }
        }

        /// <summary>
        /// Groups keyed by name, with at most one group per name, because registration refuses a
        /// name that is already present.
        /// </summary>
        private Dictionary<string, SoundGroup> m_groups = new Dictionary<string, SoundGroup> ();

        private void Awake()
        {
            // A later copy destroys its own game object and leaves the existing instance in place.
            // The return skips setup, so no second pool is built.
            if (m_instance != null && m_instance != this) {
                // There can only be a single instance of the DoctorAudio class
                Destroy(gameObject);
                return;
            }

            m_instance = this;

            // Detach us from any other game object we might be parented to. We only care about the components
            transform.SetParent(null);

            SetupAudioPool();

            // DontDestroyOnLoad acts only on root objects, which is why the parent was cleared
            // above. The pool child is kept along with it.
            DontDestroyOnLoad(transform.gameObject);
        }

        private void OnDestroy()
        {
            // Only the registered instance clears the field, so a destroyed duplicate leaves the
            // live manager reachable.
            if (m_instance == this) {
                m_instance = null;
            }
        }

        public DoctorAudioPool AudioPool { get; private set; }
        /// <summary>
        /// Builds a child object with an identity local transform, so the pool sits exactly at the
        /// manager, and exposes its DoctorAudioPool through AudioPool.
        /// </summary>
        private void SetupAudioPool()
        {
            var pool = new GameObject("AudioSourcePool");
            pool.transform.SetParent(transform);
            pool.transform.localPosition = Vector3.zero;
            pool.transform.localRotation = Quaternion.identity;
            pool.transform.localScale = Vector3.one;
            AudioPool = pool.AddComponent<DoctorAudioPool>();
        }

        /// <summary>
        /// Needs an existing instance. Returns false when a group with the same name is already
        /// registered.
        /// </summary>
        internal static bool RegisterSoundGroup(SoundGroup p_group)
        {
            return Instance.InternalRegisterSoundGroup(p_group);
        }

        internal static void UnregisterSoundGroup(SoundGroup p_group)
        {
            // With no instance there is nothing to remove, so the call is ignored instead of
            // throwing.
            if (Instance == null) {
                return;
            }
            Instance.InternalUnregisterSoundGroup(p_group);
        }

        /// <summary>
        /// Each Play overload returns null when the name is unknown or the group gives back no
        /// AudioSource. p_allowFail only silences the error log for an unknown name.
        /// </summary>
        public static PlayingSound Play(string p_name, bool p_allowFail = false)
        {
            return Instance.InternalPlay(p_name, p_allowFail);
        }

        public static PlayingSound Play(string p_name, Vector3 p_position, bool p_looped = false, bool p_allowFail = false)
        {
            return Instance.InternalPlay(p_name, p_position, p_looped, p_allowFail);
        }

        public static PlayingSound Play(string p_name, Transform p_parent, bool p_looped = false, bool p_allowFail = false)
        {
            return Instance.InternalPlay(p_name, p_parent, p_looped, p_allowFail);
        }

        public static bool IsGroupRegistered(string p_name)
        {
            return Instance.m_groups.ContainsKey(p_name);
        }

        public static void Stop(string p_name)
        {
            Instance.InternalStop(p_name);
        }

		public static void StopAllSounds()
		{
			Instance.InternalStopAllSounds();
		}

		private void InternalStopAllSounds()
		{
			// Asks each registered group to stop. The groups stay registered.
			foreach (var soundGroup in m_groups.Values)
			{
				soundGroup.Stop();
			}
		}

        private bool InternalRegisterSoundGroup(SoundGroup p_group)
        {
            if (m_groups.ContainsKey(p_group.name)) {
                m_logger.LogWarning("There's already a sound group registered with the name '" + p_group.name + "'. Ignoring...");
                return false;
            }
            m_groups.Add(p_group.name, p_group);
            return true;
        }

        private void InternalUnregisterSoundGroup(SoundGroup p_group)
        {
            SoundGroup group;
            // Removes the entry only when it is this exact object. A group whose name was refused
            // as a duplicate ends up in the mismatch branch, and the registered group is kept.
            if (m_groups.TryGetValue(p_group.name, out group)) {
                if (group == p_group) {
                    m_groups.Remove(p_group.name);
                }
                else {
                    m_logger.LogError("Sound group was not pre-registered with name '" + p_group.name + "'!");
                }
            }
            else {
                m_logger.LogError("No sound group registered with the name '" + p_group.name + "'!");
            }
        }

        private PlayingSound InternalPlay(string p_name, bool p_allowFail)
        {
            SoundGroup group;
            if (m_groups.TryGetValue (p_name, out group)) {
                // A null source means the group played nothing, and null is returned without
                // logging.
                AudioSource audio = group.Play();
                if (audio != null) {
                    return new PlayingSound(audio);
                }
                return null;

            } else {
                if (!p_allowFail) {
                    m_logger.LogError ("No sound group registered with the name '" + p_name + "'!");
                }
                return null;
            }
        }

        private PlayingSound InternalPlay (string p_name, Vector3 p_position, bool p_looped, bool p_allowFail)
        {
            SoundGroup group;
            if (m_groups.TryGetValue (p_name, out group)) {
                AudioSource audio = group.Play(p_position, p_looped);
                if (audio != null) {
                    return new PlayingSound(audio);
                }
                return null;

            } else {
                if (!p_allowFail) {
                    m_logger.LogError ("No sound group registered with the name '" + p_name + "'!");
                }
                return null;
            }
        }

        private PlayingSound InternalPlay(string p_name, Transform p_parent, bool p_looped, bool p_allowFail)
        {
            SoundGroup group;
            if (m_groups.TryGetValue(p_name, out group)) {
                AudioSource audio = group.Play(p_parent, p_looped);
                if (audio == null) {
                    return null;
                }
                return new PlayingSound(audio);

            } else {
                if (!p_allowFail) {
                    m_logger.LogError("No sound group registered with the name '" + p_name + "'!");
                }
                return null;
            }
        }

        private void InternalStop(string p_name)
        {
            // Unknown names are ignored silently, unlike Play, which logs them.
            if (m_groups.ContainsKey(p_name)) {
                m_groups[p_name].Stop();
            }
        }

    }
}
