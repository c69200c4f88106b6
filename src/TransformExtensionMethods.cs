/*
 * Transform helpers. GetHierarchyNames gives the transform's name preceded by up to p_depth of its
 * ancestors, joined with '/' (e.g. "HUD/Position/Suffix"), for log messages.
 */
using UnityEngine;

public static class TransformExtensionMethods
{
	public static string GetHierarchyNames(this Transform p_transform, int p_depth)
	{
		string names = p_transform.name;

		Transform parent = p_transform.parent;
		for (int i = 0; i < p_depth && parent != null; i++)
		{
			names = parent.name + "/" + names;
			parent = parent.parent;
		}

		return names;
	}
}
