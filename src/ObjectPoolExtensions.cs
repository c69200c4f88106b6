/*
 * Lets a prefab register itself with the object pool (prefab.CreatePool()); a missing prefab has
 * nothing to pool.
 */
using RetroRacer.Utils;
using UnityEngine;

public static class ObjectPoolExtensions
{
	public static void CreatePool(this GameObject p_prefab)
	{
		if (p_prefab != null)
		{
			ObjectPool.Instance.CreatePool(p_prefab);
		}
	}
}
