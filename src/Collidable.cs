/*
 * Holds the hit settings for a collidable object: speed boost, whether speed is overridden, and
 * whether lateral force applies. Subclasses extend Awake, OnEnable and Collided.
 */
using UnityEngine;

public class Collidable : MonoBehaviour {

	[SerializeField] protected float m_lateralForceOnHit = 20;
	[SerializeField] protected float m_speedBoost = 0;
	[SerializeField] protected bool m_overrideSpeed = false;
	[SerializeField] protected bool m_applyLateralImpact = false;

	public float SpeedBoost { get { return m_speedBoost; } }
	public float LateralForce { get { return m_lateralForceOnHit; } }
	public bool OverrideSpeed { get { return m_overrideSpeed; } }
	public bool LateralImpact { get { return m_applyLateralImpact; } }

	/// <summary>
	/// Cached in Awake so the Transform property is null until Awake has run.
	/// </summary>
	private Transform m_transform = null;
	public Transform Transform { get { return m_transform; } }

	protected virtual void Awake() {
		m_transform = transform;
	}

	protected virtual void OnEnable() {

	}

	public virtual void Collided() {

	}
	
}
