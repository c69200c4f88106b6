/*
 * Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
 * MonoBehaviour and ScriptableObject. Objects live in the headless Runtime, which delivers the
 * lifecycle messages (Awake, OnEnable, Start, Update, ...) by name, as Unity does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int s_nextId = 1;
        private readonly int m_id = s_nextId++;
        private string m_name = "";
        internal bool m_destroyed;

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value ?? ""; }
        }

        public int GetInstanceID()
        {
            return m_id;
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public override bool Equals(object p_other)
        {
            return this == (p_other as Object) && (p_other is Object || p_other == null);
        }

        public override int GetHashCode()
        {
            return m_id;
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object p_a, Object p_b)
        {
            bool aNull = ReferenceEquals(p_a, null) || p_a.m_destroyed;
            bool bNull = ReferenceEquals(p_b, null) || p_b.m_destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(p_a, p_b);
        }

        public static bool operator !=(Object p_a, Object p_b)
        {
            return !(p_a == p_b);
        }

        public static implicit operator bool(Object p_object)
        {
            return p_object != null;
        }

        public static T Instantiate<T>(T p_original) where T : Object
        {
            return (T)Instantiate((Object)p_original);
        }

        public static T Instantiate<T>(T p_original, Transform p_parent) where T : Object
        {
            T clone = Instantiate(p_original);
            Transform t = clone is GameObject ? ((GameObject)(Object)clone).transform : (clone as Component)?.transform;
            if (t != null)
            {
                t.SetParent(p_parent, false);
            }
            return clone;
        }

        public static Object Instantiate(Object p_original)
        {
            if (p_original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (p_original is GameObject)
            {
                return Cloner.CloneGameObject((GameObject)p_original);
            }
            if (p_original is Component)
            {
                GameObject go = Cloner.CloneGameObject(((Component)p_original).gameObject);
                // The clone's component is picked by type alone, so when the original holds two
                // components of the same type this returns the first one on the clone, not
                // necessarily the copy of p_original that Unity returns.
                return go.GetComponent(p_original.GetType());
            }
            Object copy = Cloner.CloneAsset(p_original);
            copy.name = p_original.name + "(Clone)";
            return copy;
        }

        public static void Destroy(Object p_object)
        {
            Destroy(p_object, 0f);
        }

        public static void Destroy(Object p_object, float p_delay)
        {
            if (p_object != null)
            {
                Runtime.ScheduleDestroy(p_object, p_delay);
            }
        }

        public static void DestroyImmediate(Object p_object)
        {
            if (p_object != null)
            {
                Runtime.DestroyNow(p_object);
            }
        }

        public static void DontDestroyOnLoad(Object p_object)
        {
            GameObject go = p_object as GameObject ?? (p_object as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.m_dontDestroy = true;
            }
        }

        public static Object FindObjectOfType(Type p_type)
        {
            // Only components are searched, so asking for GameObject gives null here and
            // FindObjectsOfType<GameObject> gives an empty array, while Unity returns the active
            // GameObjects.
            return Runtime.FindComponents(p_type, false).FirstOrDefault();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Runtime.FindComponents(typeof(T), false).Cast<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_dontDestroy;
        internal bool m_isAsset;
        private Transform m_transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string p_name) : this(p_name, false)
        {
        }

        public GameObject(string p_name, params Type[] p_components) : this(p_name, false)
        {
            foreach (Type type in p_components)
            {
                AddComponent(type);
            }
        }

        internal GameObject(string p_name, bool p_rect)
        {
            name = p_name;
            m_transform = p_rect ? new RectTransform() : new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            Runtime.RegisterGameObject(this);
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                return m_activeSelf && !m_destroyed && !m_isAsset
                    && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool p_value)
        {
            if (m_activeSelf == p_value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_activeSelf = p_value;
            if (wasActive != activeInHierarchy)
            {
                Runtime.RefreshActivation(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type p_type)
        {
            if (p_type == typeof(RectTransform) || p_type == typeof(Transform))
            {
                if (!(m_transform is RectTransform) && p_type == typeof(RectTransform))
                {
                    m_transform = m_transform.BecomeRect();
                    m_components[0] = m_transform;
                }
                return m_transform;
            }
            foreach (RequireComponent require in p_type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (needed != null && GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            Component component = (Component)Activator.CreateInstance(p_type, true);
            component.m_gameObject = this;
            m_components.Add(component);
            Serializer.InitSerializedFields(component);
            Runtime.ComponentAdded(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type p_type)
        {
            return m_components.FirstOrDefault(c => !c.m_destroyed && p_type.IsInstanceOfType(c));
        }

        public T[] GetComponents<T>()
        {
            return m_components.Where(c => !c.m_destroyed).OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>(false).FirstOrDefault();
        }

        public T GetComponentInChildren<T>(bool p_includeInactive)
        {
            return GetComponentsInChildren<T>(p_includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool p_includeInactive)
        {
            List<T> result = new List<T>();
            GetComponentsInChildren(p_includeInactive, result);
            return result.ToArray();
        }

        public void GetComponentsInChildren<T>(bool p_includeInactive, List<T> p_result)
        {
            p_result.Clear();
            Collect(this, p_includeInactive, p_result);
        }

        private static void Collect<T>(GameObject p_go, bool p_includeInactive, List<T> p_result)
        {
            if (!p_includeInactive && !p_go.activeInHierarchy)
            {
                return;
            }
            p_result.AddRange(p_go.m_components.Where(c => !c.m_destroyed).OfType<T>());
            foreach (Transform child in p_go.transform.m_children.ToList())
            {
                Collect(child.gameObject, p_includeInactive, p_result);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null && t.gameObject.activeInHierarchy)
                {
                    return found;
                }
            }
            return default(T);
        }

        public void SendMessage(string p_methodName)
        {
            SendMessage(p_methodName, null);
        }

        public void SendMessage(string p_methodName, object p_value)
        {
            // Unlike Unity, the message also reaches an inactive GameObject, and a name that no
            // component has is ignored silently, where Unity's default RequireReceiver option logs
            // an error.
            foreach (Component component in m_components.ToList())
            {
                if (p_value == null)
                {
                    Runtime.Send(component, p_methodName);
                }
                else
                {
                    Runtime.Send(component, p_methodName, p_value);
                }
            }
        }

        public static GameObject Find(string p_name)
        {
            return Runtime.FindGameObject(p_name);
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject.transform; }
        }

        public override string name
        {
            get { return m_gameObject.name; }
            set { m_gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type p_type)
        {
            return m_gameObject.GetComponent(p_type);
        }

        public T[] GetComponents<T>()
        {
            return m_gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return m_gameObject.GetComponentInChildren<T>();
        }

        public T GetComponentInChildren<T>(bool p_includeInactive)
        {
            return m_gameObject.GetComponentInChildren<T>(p_includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_gameObject.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool p_includeInactive)
        {
            return m_gameObject.GetComponentsInChildren<T>(p_includeInactive);
        }

        public void GetComponentsInChildren<T>(bool p_includeInactive, List<T> p_result)
        {
            m_gameObject.GetComponentsInChildren(p_includeInactive, p_result);
        }

        public T GetComponentInParent<T>()
        {
            return m_gameObject.GetComponentInParent<T>();
        }

        public void SendMessage(string p_methodName)
        {
            m_gameObject.SendMessage(p_methodName);
        }

        public void SendMessage(string p_methodName, object p_value)
        {
            m_gameObject.SendMessage(p_methodName, p_value);
        }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        internal bool m_awoken;
        internal bool m_started;
        internal bool m_live;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled != value)
                {
                    m_enabled = value;
                    Runtime.RefreshBehaviour(this);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator p_routine)
        {
            return Runtime.StartCoroutine(this, p_routine);
        }

        public void StopCoroutine(Coroutine p_routine)
        {
            Runtime.StopCoroutines(this, p_routine);
        }

        public void StopAllCoroutines()
        {
            Runtime.StopCoroutines(this, null);
        }

        public void Invoke(string p_methodName, float p_time)
        {
            Runtime.AddInvoke(this, p_methodName, p_time);
        }

    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type p_type)
        {
            ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(p_type, true);
            Serializer.InitSerializedFields(instance);
            Runtime.Send(instance, "Awake");
            Runtime.Send(instance, "OnEnable");
            return instance;
        }
    }
}
