/*
 * What the player's and the rivals' car views share: the car model and its collider, the tire
 * bounds notifiers, the animation and nitro effect controllers, and the car's box on the visible
 * track. Track space: x is the lateral offset from the middle of the road, z the distance ahead of
 * the player's car in curve units; the view's transform follows it. A model without tire bounds
 * notifiers gets one at each side of the car.
 */
using UnityEngine;

public abstract class CarTrackView : MonoBehaviour, ICarTrackView
{
	private const float MAX_TURN_ANGLE = 10f;

	[SerializeField]
	private float m_width = 1.8f;
	[SerializeField]
	private float m_length = 3.6f;

	private Transform m_model;
	private CarCollidable m_collidable;
	private TireBoundsListener m_tireListener;
	private CarAnimationController m_animController;
	private NitroAnimationController m_nitroAnimation;
	private Bounds m_lastFrameBounds;
	private float m_lateralOffset;
	private float m_verticalOffset;

	public float Width
	{
		get { return m_width; }
	}

	public float Length
	{
		get { return m_length; }
	}

	public BaseCar Controller { get; set; }

	public float LateralOffset
	{
		get { return m_lateralOffset; }
		set
		{
			m_lateralOffset = value;
			PlaceOnTrack();
		}
	}

	public Bounds Bounds
	{
		get { return new Bounds(new Vector3(m_lateralOffset, 0f, TrackZ), new Vector3(m_width, 1f, m_length)); }
	}

	public Bounds LastFrameBounds
	{
		get { return m_lastFrameBounds; }
	}

	public Vector3 LastFramePosition
	{
		get { return m_lastFrameBounds.center; }
	}

	public Transform CarTransform
	{
		get { return transform; }
	}

	public Transform Model
	{
		get { return m_model; }
	}

	public CarCollidable ModelCollidable
	{
		get { return m_collidable; }
	}

	public TireBoundsListener TireListener
	{
		get { return m_tireListener; }
	}

	public CarAnimationController AnimController
	{
		get { return m_animController; }
	}

	public bool IsBrakeLightOn { get; private set; }

	public bool IsNitroOn { get; private set; }

	public float TurningDirection { get; private set; }

	/// <summary>
	/// How far ahead of the player's car this car is, in curve units.
	/// </summary>
	protected abstract float TrackZ { get; }

	protected abstract bool IsEnemy { get; }

	/// <summary>
	/// Where the view's transform stands lengthwise.
	/// </summary>
	protected virtual float VisualZ
	{
		get { return TrackZ; }
	}

	public virtual void InitializeModel(GameObject p_modelPrefab)
	{
		m_model = p_modelPrefab != null ? Instantiate(p_modelPrefab).transform : new GameObject("model").transform;
		m_model.SetParent(transform, false);

		m_collidable = GetComponentInChildren<CarCollidable>();
		if (m_collidable == null)
		{
			if (GetComponent<Collider>() == null)
			{
				gameObject.AddComponent<Collider>();
			}
			m_collidable = gameObject.AddComponent<CarCollidable>();
		}
		m_collidable.Initialize(this);

		if (GetComponentsInChildren<TireBoundsNotifier>().Length == 0)
		{
			CreateTire("tire_left", -0.5f * m_width);
			CreateTire("tire_right", 0.5f * m_width);
		}
		m_tireListener = GetComponent<TireBoundsListener>() ?? gameObject.AddComponent<TireBoundsListener>();
		m_tireListener.Initialize();
		m_tireListener.SetCenterOfTrack(transform.parent != null ? transform.parent.position.x : 0f);

		m_animController = new CarAnimationController(m_model.GetComponentInChildren<Animation>());

		Transform nitro = m_model.Find("root/sub_root/nitro");
		if (nitro != null && nitro.GetComponent<Animation>() != null)
		{
			m_nitroAnimation = new NitroAnimationController();
			m_nitroAnimation.InitNitroAnimation(m_model, IsEnemy);
		}

		PlaceOnTrack();
		StoreFrameBounds();
	}

	private void CreateTire(string p_name, float p_x)
	{
		GameObject wheel = new GameObject(p_name);
		wheel.transform.SetParent(transform, false);
		wheel.transform.localPosition = new Vector3(p_x, 0f, 0f);

		GameObject bounds = new GameObject("bounds");
		bounds.transform.SetParent(wheel.transform, false);
		bounds.AddComponent<TireBoundsNotifier>();
	}

	/// <summary>
	/// Keeps the box the collision checks compare against in the next frame.
	/// </summary>
	internal void StoreFrameBounds()
	{
		m_lastFrameBounds = Bounds;
	}

	public void SetVerticalOffset(float p_offset)
	{
		m_verticalOffset = p_offset;
		PlaceOnTrack();
	}

	protected void PlaceOnTrack()
	{
		transform.localPosition = new Vector3(m_lateralOffset, m_verticalOffset, VisualZ);
	}

	public virtual void ApplyLateralImpact(float p_force, float p_sign)
	{
		if (m_animController != null)
		{
			m_animController.OverridePlay(p_sign < 0f ? ECarAnimation.CollisionRight : ECarAnimation.CollisionLeft);
		}
	}

	public void SetTurningDirection(float p_direction)
	{
		TurningDirection = Mathf.Clamp(p_direction, -1f, 1f);
		float factor = Controller != null && Controller.IsDrifting ? RRApplication.Instance.Configuration.DriftRotationFactor : 1f;
		if (m_model != null)
		{
			m_model.localRotation = Quaternion.Euler(0f, TurningDirection * MAX_TURN_ANGLE * factor, 0f);
		}
	}

	public void SetBrakeLightOn(bool p_on)
	{
		IsBrakeLightOn = p_on;
	}

	public void SetNitroOn(bool p_on)
	{
		IsNitroOn = p_on;
		if (m_nitroAnimation != null)
		{
			m_nitroAnimation.SetNitroOn(p_on);
		}
	}

	public void PlayNitroSmoke()
	{
		if (m_nitroAnimation != null)
		{
			m_nitroAnimation.SetNitroSmoke();
		}
	}
}
