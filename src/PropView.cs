/*
 * The props standing along the visible road. A spawned prop (from the object pool) is placed by
 * where the player's car will reach it: it moves towards the car as the car drives, its collider
 * wakes up once it is within ZToStartColliding curve units, and it goes back to the pool once
 * well behind the car or when it was taken (deactivated). The player's view asks which props its
 * box touches.
 */
using System.Collections.Generic;
using UnityEngine;
using RetroRacer.Utils;

public class PropView : MonoBehaviour
{
	private class SpawnedProp
	{
		public GameObject Instance;
		public Collider Collider;
		public float LateralOffset;
		public float Travelled;
		public float Z;
		public bool Colliding;
	}

	[SerializeField]
	private float m_zToStartColliding = 10f;
	[SerializeField]
	private float m_zToRecycle = -10f;
	[SerializeField]
	private Vector3 m_propSize = new Vector3(1.5f, 1f, 1.5f);

	private List<SpawnedProp> m_props = new List<SpawnedProp>();

	public float ZToStartColliding
	{
		get { return m_zToStartColliding; }
	}

	public void SpawnProp(PropData p_data, Vector3 p_position)
	{
		PlayerCar player = RRApplication.Instance.Game.PlayerCar;
		float carPercent = RRApplication.Instance.RaceDataManager.RaceStartingPosition + player.CurrentTravelled;

		SpawnedProp prop = new SpawnedProp();
		prop.Instance = ObjectPool.Instance.Spawn(p_data.Prefab, transform, p_position);
		prop.Collider = prop.Instance.GetComponent<Collider>() ?? prop.Instance.AddComponent<Collider>();
		prop.Collider.enabled = false;
		prop.LateralOffset = p_data.LateralOffset;
		prop.Travelled = player.CurrentTravelled + PercentageUtils.NormalizeRatio(p_data.SplinePercentage - carPercent);
		m_props.Add(prop);
		Place(prop, player);
	}

	private void Update()
	{
		PlayerCar player = RRApplication.Instance.Game.PlayerCar;
		for (int i = m_props.Count - 1; i >= 0; i--)
		{
			SpawnedProp prop = m_props[i];
			if (prop.Instance == null)
			{
				m_props.RemoveAt(i);
				continue;
			}

			Place(prop, player);
			if (!prop.Colliding && prop.Z <= m_zToStartColliding)
			{
				prop.Colliding = true;
				prop.Collider.enabled = true;
			}

			if (prop.Z < m_zToRecycle || !prop.Instance.activeSelf)
			{
				m_props.RemoveAt(i);
				ObjectPool.Instance.Recycle(prop.Instance);
			}
		}
	}

	private void Place(SpawnedProp p_prop, PlayerCar p_player)
	{
		p_prop.Z = (p_prop.Travelled - p_player.CurrentTravelled) * RRApplication.Instance.Spline.LastBakedCurve.CalculateLinearLength();
		p_prop.Instance.transform.localPosition = new Vector3(p_prop.LateralOffset, 0f, p_prop.Z);
	}

	internal void GetTouchedColliders(Bounds p_bounds, List<Collider> p_result)
	{
		for (int i = 0; i < m_props.Count; i++)
		{
			SpawnedProp prop = m_props[i];
			if (prop.Collider.enabled && prop.Instance.activeInHierarchy && p_bounds.Intersects(new Bounds(new Vector3(prop.LateralOffset, 0f, prop.Z), m_propSize)))
			{
				p_result.Add(prop.Collider);
			}
		}
	}
}
