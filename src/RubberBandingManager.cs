/*
 * Keeps the rivals near the player: a rival ahead of the player is slowed and one behind sped up,
 * more the further away it is, by the race's rubber banding data. No effect once the race is over.
 */
using UnityEngine;

public class RubberBandingManager : MonoBehaviour
{
	public float GetSpeedFactor(EnemyCar p_car)
	{
		RaceData data = RRApplication.Instance.RaceDataManager.Data;
		GameManager game = RRApplication.Instance.Game;
		if (data == null || data.RubberBanding == null || game.HasGameFinished || data.RubberBanding.DistanceForMaxEffect <= 0f)
		{
			return 1f;
		}

		RubberBandingData banding = data.RubberBanding;
		float difference = p_car.CurrentTravelled - game.PlayerCar.CurrentTravelled;
		float factor = difference > 0f ? banding.SpeedFactorWhenAhead : banding.SpeedFactorWhenBehind;
		return Mathf.Lerp(1f, factor, Mathf.Abs(difference) / banding.DistanceForMaxEffect);
	}
}
