/*
 * Pooled instancing for props and particles: CreatePool registers a prefab, Spawn hands out an
 * inactive instance of it (or a new one) and Recycle puts an instance back. A reused instance gets
 * the "PropReactivated" message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RetroRacer.Utils
{
	public class ObjectPool : MonoBehaviour
	{
		/// <summary>
		/// The one pool that Instance returns; Awake keeps the first pool to wake, and OnDestroy
		/// clears the field only if it still points at the destroyed pool.
		/// </summary>
		private static ObjectPool s_instance;

		/// <summary>
		/// For each prefab, the inactive instances waiting to be handed out again.
		/// </summary>
		private Dictionary<GameObject, Stack<GameObject>> m_pooled = new Dictionary<GameObject, Stack<GameObject>>();
		/// <summary>
		/// Maps each instance made by Spawn to its prefab, so that Recycle knows which stack it
		/// goes back to.
		/// </summary>
		private Dictionary<GameObject, GameObject> m_prefabOfInstance = new Dictionary<GameObject, GameObject>();

		public static ObjectPool Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new GameObject("ObjectPool").AddComponent<ObjectPool>();
				}
				return s_instance;
			}
		}

		private void Awake()
		{
			if (s_instance == null)
			{
				s_instance = this;
			}
		}

		private void OnDestroy()
		{
			if (s_instance == this)
			{
				s_instance = null;
			}
		}

		public void CreatePool(GameObject p_prefab)
		{
			if (!m_pooled.ContainsKey(p_prefab))
			{
				m_pooled.Add(p_prefab, new Stack<GameObject>());
			}
		}

		public GameObject Spawn(GameObject p_prefab, Transform p_parent, Vector3 p_localPosition)
		{
			CreatePool(p_prefab);

			GameObject instance = null;
			Stack<GameObject> pooled = m_pooled[p_prefab];
			// Pops until it finds a live instance, dropping entries whose objects were destroyed
			// while they sat in the pool.
			while (instance == null && pooled.Count > 0)
			{
				instance = pooled.Pop();
			}

			bool reused = instance != null;
			if (!reused)
			{
				instance = Instantiate(p_prefab);
				m_prefabOfInstance[instance] = p_prefab;
			}

			// Passing false keeps the local values, so p_localPosition is relative to p_parent.
			instance.transform.SetParent(p_parent, false);
			instance.transform.localPosition = p_localPosition;
			instance.SetActive(true);

			// Only reused instances get the message; fresh copies start from the prefab's own
			// state.
			if (reused)
			{
				instance.SendMessage("PropReactivated");
			}
			return instance;
		}

		public void Recycle(GameObject p_instance)
		{
			GameObject prefab;
			// Objects that Spawn never made have no stack to go back to, so they are destroyed.
			if (!m_prefabOfInstance.TryGetValue(p_instance, out prefab))
			{
				Destroy(p_instance);
				return;
			}

			p_instance.SetActive(false);
			p_instance.transform.SetParent(transform, false);
			m_pooled[prefab].Push(p_instance);
		}

		public void Recycle(GameObject p_instance, float p_delay)
		{
			StartCoroutine(RecycleAfter(p_instance, p_delay));
		}

		private IEnumerator RecycleAfter(GameObject p_instance, float p_delay)
		{
			yield return new WaitForSeconds(p_delay);
			// The object may have been destroyed during the wait.
			if (p_instance != null)
			{
				Recycle(p_instance);
			}
		}
	}
}
