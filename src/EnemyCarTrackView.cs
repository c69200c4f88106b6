/*
 * A rival's car on the visible track, placed by how far ahead of (or behind) the player's car it
 * has travelled. It carries the rival's driver, whose state the debug overlay shows.
 */
using UnityEngine;

public class EnemyCarTrackView : CarTrackView
{
	public EnemyDriver Driver { get; private set; }

	protected override float TrackZ
	{
		get
		{
			PlayerCar player = RRApplication.Instance.Game.PlayerCar;
			if (Controller == null || player == null)
			{
				return 0f;
			}
			return (Controller.CurrentTravelled - player.CurrentTravelled) * RRApplication.Instance.Spline.LastBakedCurve.CalculateLinearLength();
		}
	}

	protected override bool IsEnemy
	{
		get { return true; }
	}

	private void Awake()
	{
		Driver = new EnemyDriver();
	}

	private void LateUpdate()
	{
		if (Controller != null)
		{
			PlaceOnTrack();
		}
	}
}
