/*
 * One rival of a race: its tuning, the group it belongs to (name and colour, shown in debug), the
 * car model it drives (empty picks one at random) and its driving style.
 */
using System;
using UnityEngine;

[Serializable]
public class SplineEnemyInfo
{
	public CarData BaseData;

	public string GroupName;

	public Color GroupColor;

	public string CarModelId;

	public EnemyDriverData DriverData;
}
