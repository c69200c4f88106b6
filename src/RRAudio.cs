/*
 * Plays the total-score shine sound whose name ends with the current car id.
 */
using UnityEngine;
using Branevia.DoctorAudio;

public static class RRAudio 
{
	public static void PlayRaceOrTotalScoreSound()
	{
        string carId = StaticData.CarId;

		// A null or empty car id falls back to the fury sound.
		if( string.IsNullOrEmpty(carId))
		{
			carId = "fury";
		}
		
		DoctorAudio.Play("sfx_ui_race_totalscoreshine_" + carId, false);
	}
}
