/*
 * The speed unit screen of the options: a toggle for km/h and one for mph. Opening it turns on the
 * toggle of the profile's favourite unit; a toggle turned on makes its unit the favourite.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitSelectionView : MonoBehaviour
{
	[SerializeField] private Toggle m_kilometersPerHour = null;
	[SerializeField] private Toggle m_milesPerHour = null;

	void OnEnable()
	{
		if (UserProfilePersistence.Instance.UserProfile.FavoriteSpeedUnity == SpeedConverterUtils.SpeedUnity.KilometersPerHour)
		{
			m_kilometersPerHour.isOn = true;
		}
		else
		{
			m_milesPerHour.isOn = true;
		}
	}

	public void OnKilometersPerHourChange(bool p_value)
	{
		if (p_value)
		{
			UserProfilePersistence.Instance.ChangeFavoriteSpeedUnity(SpeedConverterUtils.SpeedUnity.KilometersPerHour);
		}
	}

	public void OnMilesPerHourChange(bool p_value)
	{
		if (p_value)
		{
			UserProfilePersistence.Instance.ChangeFavoriteSpeedUnity(SpeedConverterUtils.SpeedUnity.MilesPerHour);
		}
	}
}
