/*
 * Stand-in for the Unity engine's player loop, run headless: it keeps the live objects, delivers
 * the lifecycle messages by name, runs coroutines and Invoke timers, advances time by a fixed step
 * per frame, and loads scenes that the host registers by name (there are no scene files: a scene
 * is a builder that creates its root objects).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Something a coroutine can yield and wait on while KeepWaiting is true.</summary>
    public interface IYieldWait
    {
        bool KeepWaiting { get; }
    }

    public static class Runtime
    {
        private static readonly List<GameObject> s_gameObjects = new List<GameObject>();
        private static readonly List<Behaviour> s_behaviours = new List<Behaviour>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly List<Invocation> s_invokes = new List<Invocation>();
        private static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        private static readonly List<string> s_sceneOrder = new List<string>();
        private static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        private static List<Component> s_building;
        private static string s_pendingScene;
        private static bool s_endOfFrame;

        /// <summary>Builds a scene whose name was not registered (e.g. a race scene named after its race), or returns null; a scene it builds is registered on its first load.</summary>
        public static Func<string, Action> SceneResolver;

        /// <summary>Seconds of game time per frame.</summary>
        public static float FrameStep = 1f / 30f;

        public static bool QuitRequested { get; internal set; }

        public static string LoadedScene { get; private set; } = "";

        public static int LoadedSceneIndex { get; private set; } = -1;

        public static void RegisterScene(string p_name, Action p_builder)
        {
            if (!s_scenes.ContainsKey(p_name))
            {
                s_sceneOrder.Add(p_name);
            }
            s_scenes[p_name] = p_builder;
        }

        public static IEnumerable<GameObject> GameObjects
        {
            get { return s_gameObjects.Where(g => !g.m_destroyed); }
        }

        /// <summary>Unloads every object, scene and timer, and resets time: a fresh engine, as at process start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_gameObjects.ToList())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            s_gameObjects.Clear();
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_destroyQueue.Clear();
            s_pendingScene = null;
            s_building = null;
            LoadedScene = "";
            LoadedSceneIndex = -1;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            Resources.Reset();
        }

        // ---------------------------------------------------------------- scenes

        /// <summary>Asks for a scene; it is loaded at the end of the current frame, as in Unity.</summary>
        public static void RequestScene(string p_name)
        {
            s_pendingScene = p_name;
        }

        public static void RequestScene(int p_index)
        {
            // The index counts scenes in the order their names were first registered, including
            // those added through SceneResolver, in place of Unity's build settings list; an index
            // out of range throws ArgumentOutOfRangeException from the list.
            RequestScene(s_sceneOrder[p_index]);
        }

        /// <summary>Unloads the current scene (objects kept by DontDestroyOnLoad stay) and builds the named one now.</summary>
        public static void LoadScene(string p_name)
        {
            s_pendingScene = null;
            Action builder;
            if (!s_scenes.TryGetValue(p_name, out builder))
            {
                builder = SceneResolver == null ? null : SceneResolver(p_name);
                if (builder != null)
                {
                    RegisterScene(p_name, builder);
                }
            }
            if (builder == null)
            {
                Debug.LogError("Scene '" + p_name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject go in s_gameObjects.ToList())
            {
                if (!go.m_destroyed && go.transform.parent == null && !go.m_dontDestroy)
                {
                    DestroyNow(go);
                }
            }
            LoadedScene = p_name;
            LoadedSceneIndex = s_sceneOrder.IndexOf(p_name);
            Time.LevelLoaded();
            Debug.Log("[Engine] Scene loaded: " + p_name);
            BuildScene(builder);
        }

        /// <summary>Runs a builder with Awake held back, fills the unassigned scene references, then wakes the new objects.</summary>
        public static void BuildScene(Action p_builder)
        {
            List<Component> outer = s_building;
            s_building = new List<Component>();
            List<Component> built = s_building;
            try
            {
                p_builder();
                Serializer.WireScene(built);
            }
            finally
            {
                s_building = outer;
            }
            foreach (Component component in built.ToList())
            {
                Behaviour behaviour = component as Behaviour;
                if (behaviour != null && !behaviour.m_destroyed && behaviour.gameObject.activeInHierarchy)
                {
                    Wake(behaviour);
                }
            }
        }

        // ---------------------------------------------------------------- objects

        internal static void RegisterGameObject(GameObject p_go)
        {
            s_gameObjects.Add(p_go);
        }

        internal static void ComponentAdded(Component p_component)
        {
            Behaviour behaviour = p_component as Behaviour;
            if (behaviour == null)
            {
                return;
            }
            s_behaviours.Add(behaviour);
            if (s_building != null)
            {
                s_building.Add(p_component);
            }
            else if (behaviour.gameObject.activeInHierarchy)
            {
                Wake(behaviour);
            }
        }

        private static void Wake(Behaviour p_behaviour)
        {
            if (!p_behaviour.m_awoken)
            {
                p_behaviour.m_awoken = true;
                Send(p_behaviour, "Awake");
            }
            RefreshBehaviour(p_behaviour);
        }

        /// <summary>Calls OnEnable or OnDisable when a behaviour's enabled-and-active state changed.</summary>
        internal static void RefreshBehaviour(Behaviour p_behaviour)
        {
            if (p_behaviour.m_destroyed || (s_building != null && s_building.Contains(p_behaviour)))
            {
                return;
            }
            bool live = p_behaviour.isActiveAndEnabled;
            if (live && !p_behaviour.m_awoken)
            {
                Wake(p_behaviour);
                return;
            }
            if (live == p_behaviour.m_live)
            {
                return;
            }
            p_behaviour.m_live = live;
            Send(p_behaviour, live ? "OnEnable" : "OnDisable");
        }

        internal static void RefreshActivation(GameObject p_go)
        {
            foreach (Component component in p_go.m_components.ToList())
            {
                Behaviour behaviour = component as Behaviour;
                if (behaviour == null)
                {
                    continue;
                }
                if (!p_go.activeInHierarchy)
                {
                    StopCoroutines(behaviour as MonoBehaviour, null);
                }
                RefreshBehaviour(behaviour);
            }
            foreach (Transform child in p_go.transform.m_children.ToList())
            {
                if (child.gameObject.m_activeSelf)
                {
                    RefreshActivation(child.gameObject);
                }
            }
        }

        internal static IEnumerable<Component> FindComponents(Type p_type, bool p_includeInactive)
        {
            foreach (GameObject go in s_gameObjects.ToList())
            {
                if (go.m_destroyed || (!p_includeInactive && !go.activeInHierarchy))
                {
                    continue;
                }
                foreach (Component component in go.m_components)
                {
                    if (!component.m_destroyed && p_type.IsInstanceOfType(component))
                    {
                        yield return component;
                    }
                }
            }
        }

        internal static GameObject FindGameObject(string p_name)
        {
            if (p_name.Contains("/"))
            {
                string[] parts = p_name.TrimStart('/').Split(new[] { '/' }, 2);
                GameObject root = s_gameObjects.FirstOrDefault(g => !g.m_destroyed && g.transform.parent == null && g.name == parts[0]);
                Transform found = root == null ? null : root.transform.Find(parts[1]);
                return found == null || !found.gameObject.activeInHierarchy ? null : found.gameObject;
            }
            return s_gameObjects.FirstOrDefault(g => !g.m_destroyed && g.activeInHierarchy && g.name == p_name);
        }

        internal static void ScheduleDestroy(Object p_object, float p_delay)
        {
            s_destroyQueue.Add(new KeyValuePair<Object, float>(p_object, Time.time + p_delay));
        }

        internal static void DestroyNow(Object p_object)
        {
            if (p_object.m_destroyed)
            {
                return;
            }
            GameObject go = p_object as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.m_children.ToList())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component component in go.m_components.ToList())
                {
                    if (!(component is Transform))
                    {
                        DestroyNow(component);
                    }
                }
                if (go.transform.parent != null)
                {
                    go.transform.parent.m_children.Remove(go.transform);
                }
                go.transform.m_destroyed = true;
                go.m_destroyed = true;
                s_gameObjects.Remove(go);
                return;
            }
            Behaviour behaviour = p_object as Behaviour;
            if (behaviour != null)
            {
                if (behaviour.m_live)
                {
                    behaviour.m_live = false;
                    Send(behaviour, "OnDisable");
                }
                StopCoroutines(behaviour as MonoBehaviour, null);
                CancelInvoke(behaviour as MonoBehaviour, null);
                if (behaviour.m_awoken)
                {
                    Send(behaviour, "OnDestroy");
                }
                s_behaviours.Remove(behaviour);
            }
            Component destroyedComponent = p_object as Component;
            if (destroyedComponent != null && destroyedComponent.gameObject != null)
            {
                destroyedComponent.gameObject.m_components.Remove(destroyedComponent);
            }
            p_object.m_destroyed = true;
        }

        // ---------------------------------------------------------------- messages

        /// <summary>Calls the named method (any access level, the most derived one) if the object has it; returns its result.</summary>
        public static object Send(object p_target, string p_methodName, params object[] p_args)
        {
            MethodInfo method = FindMethod(p_target.GetType(), p_methodName, p_args.Length);
            if (method == null)
            {
                return null;
            }
            try
            {
                object result = method.Invoke(p_target, p_args);
                // Awake and OnEnable that return an IEnumerator are run as coroutines here as
                // well, whereas in Unity only Start can act as a coroutine and Awake and OnEnable
                // cannot.
                if (result is IEnumerator && p_target is MonoBehaviour && (p_methodName == "Start" || p_methodName == "Awake" || p_methodName == "OnEnable"))
                {
                    return StartCoroutine((MonoBehaviour)p_target, (IEnumerator)result);
                }
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        private static MethodInfo FindMethod(Type p_type, string p_name, int p_argCount)
        {
            string key = p_type.FullName + ":" + p_name + ":" + p_argCount;
            MethodInfo found;
            if (s_methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = p_type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == p_name && m.GetParameters().Length == p_argCount && !m.IsGenericMethodDefinition);
            }
            s_methods[key] = found;
            return found;
        }

        /// <summary>Sends a message to every live behaviour (OnApplicationPause, OnApplicationQuit).</summary>
        public static void Broadcast(string p_methodName, params object[] p_args)
        {
            foreach (Behaviour behaviour in s_behaviours.ToList())
            {
                if (!behaviour.m_destroyed && behaviour.m_awoken)
                {
                    Send(behaviour, p_methodName, p_args);
                }
            }
        }

        // ---------------------------------------------------------------- frame loop

        /// <summary>Runs one frame: Start, Update, coroutines, Invoke timers, LateUpdate, end of frame, destroys, scene load.</summary>
        public static void Frame()
        {
            Frame(null);
        }

        /// <summary>Runs one frame; p_input runs before Update, where Unity's event system delivers clicks.</summary>
        public static void Frame(Action p_input)
        {
            // Time moves by the fixed FrameStep each frame, however long the frame really took,
            // unlike Unity, where deltaTime is measured.
            Time.Advance(FrameStep);
            Input.BeginFrame();
            foreach (Behaviour behaviour in s_behaviours.ToList())
            {
                if (!behaviour.m_started && !behaviour.m_destroyed && behaviour.isActiveAndEnabled && behaviour.m_awoken)
                {
                    behaviour.m_started = true;
                    Send(behaviour, "Start");
                }
            }
            if (p_input != null)
            {
                p_input();
            }
            ForLive("Update");
            s_endOfFrame = false;
            RunCoroutines();
            RunInvokes();
            ForLive("LateUpdate");
            s_endOfFrame = true;
            RunCoroutines();
            s_endOfFrame = false;
            foreach (KeyValuePair<Object, float> pair in s_destroyQueue.ToList())
            {
                if (pair.Value <= Time.time)
                {
                    s_destroyQueue.Remove(pair);
                    DestroyNow(pair.Key);
                }
            }
            Input.EndFrame();
            if (s_pendingScene != null)
            {
                LoadScene(s_pendingScene);
            }
        }

        private static void ForLive(string p_message)
        {
            foreach (Behaviour behaviour in s_behaviours.ToList())
            {
                if (behaviour.m_started && !behaviour.m_destroyed && behaviour.isActiveAndEnabled)
                {
                    Send(behaviour, p_message);
                }
            }
        }

        /// <summary>Quits: OnApplicationQuit to every behaviour, then the host's loop ends.</summary>
        internal static void Quit()
        {
            if (!QuitRequested)
            {
                QuitRequested = true;
                Debug.Log("[Engine] Application.Quit");
                Broadcast("OnApplicationQuit");
            }
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour p_owner, IEnumerator p_routine)
        {
            // Unity refuses to start a coroutine on a MonoBehaviour whose GameObject is inactive
            // and logs an error; here the routine is added and stepped at once whatever the
            // owner's state.
            Coroutine coroutine = new Coroutine(p_owner, p_routine);
            if (p_routine == null)
            {
                coroutine.m_done = true;
                return coroutine;
            }
            s_coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour p_owner, object p_which)
        {
            if (p_owner == null)
            {
                return;
            }
            foreach (Coroutine coroutine in s_coroutines.ToList())
            {
                if (coroutine.m_owner == p_owner && (p_which == null || p_which == coroutine || p_which == coroutine.m_routine))
                {
                    coroutine.m_done = true;
                    s_coroutines.Remove(coroutine);
                }
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine coroutine in s_coroutines.ToList())
            {
                if (!coroutine.m_done && IsReady(coroutine))
                {
                    Step(coroutine);
                }
            }
        }

        private static bool IsReady(Coroutine p_coroutine)
        {
            object wait = p_coroutine.m_wait;
            if (wait is WaitForEndOfFrame)
            {
                return s_endOfFrame;
            }
            if (s_endOfFrame || p_coroutine.m_readyFrame > Time.frameCount)
            {
                return false;
            }
            if (wait is WaitForSeconds)
            {
                return Time.time >= p_coroutine.m_resumeTime;
            }
            if (wait is Coroutine)
            {
                return ((Coroutine)wait).m_done;
            }
            if (wait is CustomYieldInstruction)
            {
                return !((CustomYieldInstruction)wait).keepWaiting;
            }
            if (wait is IYieldWait)
            {
                return !((IYieldWait)wait).KeepWaiting;
            }
            return true;
        }

        private static void Step(Coroutine p_coroutine)
        {
            bool more;
            try
            {
                more = p_coroutine.m_routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || p_coroutine.m_done)
            {
                p_coroutine.m_done = true;
                s_coroutines.Remove(p_coroutine);
                return;
            }
            object wait = p_coroutine.m_routine.Current;
            if (wait is IEnumerator)
            {
                wait = StartCoroutine(p_coroutine.m_owner, (IEnumerator)wait);
            }
            p_coroutine.m_wait = wait;
            p_coroutine.m_readyFrame = Time.frameCount + 1;
            if (wait is WaitForSeconds)
            {
                p_coroutine.m_resumeTime = Time.time + ((WaitForSeconds)wait).m_seconds;
            }
            else if (wait is WaitForEndOfFrame && !s_endOfFrame)
            {
                p_coroutine.m_readyFrame = Time.frameCount;
            }
        }

        // ---------------------------------------------------------------- Invoke

        private class Invocation
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
        }

        internal static void AddInvoke(MonoBehaviour p_owner, string p_method, float p_delay)
        {
            s_invokes.Add(new Invocation { Owner = p_owner, Method = p_method, Time = Time.time + p_delay });
        }

        internal static void CancelInvoke(MonoBehaviour p_owner, string p_method)
        {
            s_invokes.RemoveAll(i => i.Owner == p_owner && (p_method == null || i.Method == p_method));
        }

        private static void RunInvokes()
        {
            foreach (Invocation invocation in s_invokes.ToList())
            {
                if (invocation.Time <= Time.time)
                {
                    s_invokes.Remove(invocation);
                    if (invocation.Owner != null)
                    {
                        // A method name the owner lacks is dropped silently here, because Send
                        // returns null, while Unity logs an error that the invoked method couldn't
                        // be called.
                        Send(invocation.Owner, invocation.Method);
                    }
                }
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_routine;
        internal object m_wait;
        internal bool m_done;
        internal int m_readyFrame;
        internal float m_resumeTime;

        internal Coroutine(MonoBehaviour p_owner, IEnumerator p_routine)
        {
            m_owner = p_owner;
            m_routine = p_routine;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float p_seconds)
        {
            m_seconds = p_seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }
}
