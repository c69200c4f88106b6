/*
 * Sets all track node positions in one call from a point list.
 */
using System.Collections.Generic;
using UnityEngine;

public interface ITrackNodeSetter
{
	void SetAllNodePositions(List<Vector3> p_nodePositions);
}
