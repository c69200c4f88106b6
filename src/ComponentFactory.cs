/*
 * Returns an active component of type T already loaded or, when asked to, creates a GameObject
 * named after T that carries it, parented when a parent is given.
 */
using UnityEngine;

public class ComponentFactory<T> where T : MonoBehaviour
{
    public static T Get(Transform p_parent, bool p_create)
    {
        T l_component = (T)(GameObject.FindObjectOfType(typeof(T)));

        if (l_component == null && p_create)
        {
            GameObject l_singletonObj = new GameObject(typeof(T).Name);
            l_component = l_singletonObj.AddComponent<T>();

            if (p_parent != null)
            {
                l_singletonObj.transform.parent = p_parent;
            }
        }

        return l_component;
    }

    /// <summary>
    /// This overload always allows creation.
    /// </summary>
    public static T Get(Transform p_parent)
    {
        return Get(p_parent, true);
    }
}
