/*
 * Stand-in for Unity's animation: AnimationClip, the legacy Animation component with its
 * AnimationStates, and the Animator. Nothing is posed headless; clips are data (a length and
 * events, loaded from the game's data as assets) played by time: a state's time advances by
 * Time.deltaTime * speed, a clip that does not loop stops at either end, and every clip event
 * passed calls its method by name on the GameObject (SendMessage), as Unity's animation events do.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2
    }

    [Serializable]
    public class AnimationEvent
    {
        public float time;
        public string functionName = "";
    }

    /// <summary>An asset (`<path>.json`, "$type":"AnimationClip"): its length in seconds and its events.</summary>
    public class AnimationClip : Object
    {
        public float length;
        public AnimationEvent[] events = new AnimationEvent[0];
        public WrapMode wrapMode;
    }

    public class AnimationState
    {
        private float m_time;
        internal bool m_fromStart;

        internal AnimationState(string p_name, AnimationClip p_clip)
        {
            name = p_name;
            clip = p_clip;
            wrapMode = p_clip.wrapMode;
        }

        public string name { get; private set; }

        public AnimationClip clip { get; private set; }

        public bool enabled { get; set; }

        public float speed { get; set; } = 1f;

        public int layer { get; set; }

        public float weight { get; set; }

        public WrapMode wrapMode { get; set; }

        public float length
        {
            get { return clip.length; }
        }

        public float time
        {
            get { return m_time; }
            set
            {
                m_time = value;
                m_fromStart = true;
            }
        }

        public float normalizedTime
        {
            get { return length > 0f ? m_time / length : 0f; }
            set { time = value * length; }
        }

        /// <summary>Moves the time by p_delta, calling the events passed; false when a clip that does not loop has run out.</summary>
        internal bool Advance(float p_delta, GameObject p_target)
        {
            float from = m_time;
            float to = from + p_delta;
            bool inclusive = m_fromStart;
            m_fromStart = false;
            if (wrapMode == WrapMode.Loop && length > 0f)
            {
                while (to > length)
                {
                    Fire(from, length, inclusive, p_target);
                    from = 0f;
                    to -= length;
                    inclusive = true;
                }
                while (to < 0f)
                {
                    Fire(from, 0f, inclusive, p_target);
                    from = length;
                    to += length;
                    inclusive = true;
                }
                Fire(from, to, inclusive, p_target);
                m_time = to;
                return true;
            }
            to = Mathf.Clamp(to, 0f, length);
            Fire(from, to, inclusive, p_target);
            m_time = to;
            return p_delta > 0f ? to < length : (p_delta < 0f ? to > 0f : true);
        }

        // Events between p_from and p_to in the direction of play; p_from itself only when the state just started there.
        private void Fire(float p_from, float p_to, bool p_inclusive, GameObject p_target)
        {
            bool forward = p_to >= p_from;
            IEnumerable<AnimationEvent> passed = clip.events.Where(e => forward
                ? (p_inclusive ? e.time >= p_from : e.time > p_from) && e.time <= p_to
                : (p_inclusive ? e.time <= p_from : e.time < p_from) && e.time >= p_to);
            foreach (AnimationEvent passedEvent in (forward ? passed.OrderBy(e => e.time) : passed.OrderByDescending(e => e.time)).ToList())
            {
                p_target.SendMessage(passedEvent.functionName);
            }
        }
    }

    /// <summary>
    /// The legacy Animation component. A clip name it has not met before is looked up as the asset
    /// `AnimationClips/<name>` in the game's data; a name with no data gets a clip of DefaultLength
    /// seconds with no events, so code that waits on IsPlaying goes on.
    /// </summary>
    public class Animation : Behaviour, System.Collections.IEnumerable
    {
        public const float DefaultLength = 0.5f;

        private readonly List<AnimationState> m_states = new List<AnimationState>();

        public AnimationState this[string p_name]
        {
            get { return GetState(p_name); }
        }

        public bool isPlaying
        {
            get { return m_states.Any(s => s.enabled); }
        }

        /// <summary>Plays the clip, stopping the others on its layer; a state already playing goes on from where it is.</summary>
        public bool Play(string p_name)
        {
            AnimationState state = GetState(p_name);
            foreach (AnimationState other in m_states)
            {
                if (other != state && other.layer == state.layer && other.enabled)
                {
                    StopState(other);
                }
            }
            if (!state.enabled)
            {
                state.enabled = true;
                state.m_fromStart = true;
            }
            state.weight = 1f;
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState state in m_states)
            {
                StopState(state);
            }
        }

        public void Stop(string p_name)
        {
            StopState(GetState(p_name));
        }

        public void Rewind(string p_name)
        {
            GetState(p_name).time = 0f;
        }

        /// <summary>The states met so far, as Unity's foreach over an Animation.</summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return m_states.ToList().GetEnumerator();
        }

        public bool IsPlaying(string p_name)
        {
            return GetState(p_name).enabled;
        }

        private static void StopState(AnimationState p_state)
        {
            p_state.enabled = false;
            p_state.time = 0f;
        }

        private AnimationState GetState(string p_name)
        {
            AnimationState state = m_states.FirstOrDefault(s => s.name == p_name);
            if (state == null)
            {
                AnimationClip clip = Resources.Load<AnimationClip>("AnimationClips/" + p_name);
                if (clip == null)
                {
                    clip = new AnimationClip { name = p_name, length = DefaultLength };
                }
                state = new AnimationState(p_name, clip);
                m_states.Add(state);
            }
            return state;
        }

        private void Update()
        {
            foreach (AnimationState state in m_states.ToList())
            {
                if (state.enabled && !state.Advance(Time.deltaTime * state.speed, gameObject))
                {
                    StopState(state);
                }
            }
        }
    }

    /// <summary>
    /// An animator's states as data (`<path>.json`, "$type":"RuntimeAnimatorController"): each entry
    /// says which clip a trigger plays, e.g. {"trigger":"Animated Transition","clip":"AnimationClips/x"}.
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        [Serializable]
        public class TriggerClip
        {
            public string trigger = "";
            public AnimationClip clip;
        }

        public List<TriggerClip> triggers = new List<TriggerClip>();
    }

    public class Animator : Behaviour
    {
        [SerializeField]
        private RuntimeAnimatorController m_Controller;

        private readonly Dictionary<int, object> m_parameters = new Dictionary<int, object>();
        private AnimationState m_playing;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; }
        }

        /// <summary>Unity's hash: the CRC-32 of the name, the same in every run.</summary>
        public static int StringToHash(string p_name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(p_name))
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            return (int)~crc;
        }

        public void SetBool(int p_id, bool p_value)
        {
            m_parameters[p_id] = p_value;
        }

        public bool GetBool(int p_id)
        {
            object value;
            return m_parameters.TryGetValue(p_id, out value) && value is bool && (bool)value;
        }

        public void SetInteger(int p_id, int p_value)
        {
            m_parameters[p_id] = p_value;
        }

        public int GetInteger(int p_id)
        {
            object value;
            return m_parameters.TryGetValue(p_id, out value) && value is int ? (int)value : 0;
        }

        public void SetFloat(int p_id, float p_value)
        {
            m_parameters[p_id] = p_value;
        }

        public float GetFloat(int p_id)
        {
            object value;
            return m_parameters.TryGetValue(p_id, out value) && value is float ? (float)value : 0f;
        }

        /// <summary>Plays the clip the controller gives this trigger (the trigger is then used up); otherwise the trigger stays set.</summary>
        public void SetTrigger(int p_id)
        {
            RuntimeAnimatorController.TriggerClip entry = runtimeAnimatorController == null ? null
                : runtimeAnimatorController.triggers.FirstOrDefault(t => StringToHash(t.trigger) == p_id && t.clip != null);
            if (entry == null)
            {
                m_parameters[p_id] = true;
                return;
            }
            m_parameters.Remove(p_id);
            m_playing = new AnimationState(entry.trigger, entry.clip);
            m_playing.enabled = true;
            m_playing.m_fromStart = true;
        }

        public void ResetTrigger(int p_id)
        {
            m_parameters.Remove(p_id);
        }

        private void Update()
        {
            AnimationState state = m_playing;
            if (state != null && !state.Advance(Time.deltaTime * state.speed, gameObject) && m_playing == state)
            {
                m_playing = null;
            }
        }
    }
}
