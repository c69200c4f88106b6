/*
 * Bakes a curve under a parent transform and exposes its baked points.
 */
using System.Collections.Generic;
using UnityEngine;

public interface ICurveBaker
{
	BakedCurve Bake(Transform p_curveParent);
	List<Vector3> GetBakedPoints();
}
