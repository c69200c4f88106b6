/*
 * The player's car on the visible track. Besides the shared car view it plays the engine sound
 * (clip by revs, pitch between the model's min and max), shakes the model with speed, refreshes
 * the HUD readouts, and, the engine having no physics, finds each frame which props and rival
 * cars the car's box touches and reports the contacts to its car (start, stay, end).
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerCarTrackView : CarTrackView
{
	/// <summary>
	/// Local z of the car at Awake, returned as VisualZ.
	/// </summary>
	private float m_baseZ;
	private AudioSource m_engineSound;
	private PropView m_propView;
	/// <summary>
	/// Colliders the car touched last frame; comparing them with this frame's contacts tells
	/// starts, stays and ends apart.
	/// </summary>
	private HashSet<Collider> m_touching = new HashSet<Collider>();
	private List<Collider> m_touchingNow = new List<Collider>();
	private List<Collider> m_ended = new List<Collider>();

	public string CarModelId
	{
		get { return Controller.PropertyManager.CarModel.Name; }
	}

	protected override float TrackZ
	{
		get { return 0f; }
	}

	protected override float VisualZ
	{
		get { return m_baseZ; }
	}

	protected override bool IsEnemy
	{
		get { return false; }
	}

	private void Awake()
	{
		m_baseZ = transform.localPosition.z;
		// The looping engine source lives on this object; UpdateEngineSound picks its clip and
		// pitch.
		m_engineSound = gameObject.AddComponent<AudioSource>();
		m_engineSound.loop = true;
	}

	private void Start()
	{
		m_propView = FindObjectOfType<PropView>();
	}

	public void DisableColliders()
	{
		ModelCollidable.SetColliderState(false);
	}

	private void Update()
	{
		PlayerCar car = Controller as PlayerCar;
		if (car == null || car.CarEngine == null)
		{
			return;
		}

		CarFeedback feedback = Model.GetComponentInChildren<CarFeedback>();
		if (feedback != null)
		{
			feedback.Speed = car.CurrentSpeed;
		}

		UpdateEngineSound(car);
		car.UpdateHUDValues();
	}

	private void UpdateEngineSound(PlayerCar p_car)
	{
		List<AudioClip> sounds = p_car.MotorSounds;
		if (sounds == null || sounds.Count == 0)
		{
			return;
		}

		float rpm = p_car.GearBox != null ? p_car.NormalizedRPM : 0f;
		// Clips are spread evenly over the normalized revs: with 3 clips, rpm 0.5 picks index 1,
		// and rpm 1 gives 3, which is clamped to 2.
		AudioClip clip = sounds[Mathf.Min(sounds.Count - 1, (int)(rpm * sounds.Count))];
		// Restarts only when the clip changes or has stopped, so a looping clip is not cut off
		// every frame.
		if (m_engineSound.clip != clip || !m_engineSound.isPlaying)
		{
			m_engineSound.clip = clip;
			m_engineSound.outputAudioMixerGroup = p_car.EngineAudioMixerGroup;
			m_engineSound.Play();
		}
		// With no gear box, rpm is 0 and the pitch stays at the minimum.
		m_engineSound.pitch = Mathf.Lerp(p_car.MinMotorPitch, p_car.MaxMotorPitch, rpm);
	}

	private void LateUpdate()
	{
		if (Controller == null || ModelCollidable == null)
		{
			return;
		}

		List<EnemyCar> enemies = RRApplication.Instance.EnemyCars.EnemyCars;

		m_touchingNow.Clear();
		// If the car's own collider is off, no contacts are gathered, so every contact from last
		// frame ends this frame.
		if (IsColliderOn(ModelCollidable))
		{
			if (m_propView != null)
			{
				m_propView.GetTouchedColliders(Bounds, m_touchingNow);
			}
			for (int i = 0; i < enemies.Count; i++)
			{
				CarTrackView enemyView = enemies[i].View as CarTrackView;
				// A rival counts only if its collider is enabled and its bounds meet the car's.
				if (enemyView != null && enemyView.ModelCollidable != null && IsColliderOn(enemyView.ModelCollidable) && Bounds.Intersects(enemyView.Bounds))
				{
					m_touchingNow.Add(enemyView.ModelCollidable.GetComponent<Collider>());
				}
			}
		}

		m_ended.Clear();
		// Ended contacts are collected first and removed afterwards, because the set cannot change
		// while it is being enumerated.
		foreach (Collider collider in m_touching)
		{
			if (!m_touchingNow.Contains(collider))
			{
				m_ended.Add(collider);
			}
		}
		for (int i = 0; i < m_ended.Count; i++)
		{
			m_touching.Remove(m_ended[i]);
			Controller.CollisionExit(m_ended[i]);
		}
		for (int i = 0; i < m_touchingNow.Count; i++)
		{
			// HashSet.Add returns true only for a collider the car was not touching before, which
			// starts a contact; otherwise the contact goes on.
			if (m_touching.Add(m_touchingNow[i]))
			{
				Controller.Collided(m_touchingNow[i]);
			}
			else
			{
				Controller.CollisionStay(m_touchingNow[i]);
			}
		}

		// Runs after every contact is reported, for the car and for each rival view.
		StoreFrameBounds();
		for (int i = 0; i < enemies.Count; i++)
		{
			CarTrackView enemyView = enemies[i].View as CarTrackView;
			if (enemyView != null)
			{
				enemyView.StoreFrameBounds();
			}
		}
	}

	private static bool IsColliderOn(Collidable p_collidable)
	{
		// Looks for the collider on the Collidable's own object; a missing or disabled one counts
		// as off.
		Collider collider = p_collidable.GetComponent<Collider>();
		return collider != null && collider.enabled;
	}
}
