/*
 * Picks the player's car model for the race: the car chosen for this race (StaticData.CarId), else
 * the profile's last chosen car; a name the catalogue does not know gets a random model.
 */
using UnityEngine;

public class CarModelManager : MonoBehaviour
{
	private CarModel m_playerModel;

	public string PlayerCarId
	{
		get { return GetPlayerModel().Name; }
	}

	public CarModel GetPlayerModel()
	{
		if (m_playerModel == null)
		{
			string carId = !string.IsNullOrEmpty(StaticData.CarId) ? StaticData.CarId : UserProfilePersistence.Instance.GetLastChosenCar();
			m_playerModel = RRApplication.Instance.Resources.CarModelList.GetNamedModel(carId ?? string.Empty);
		}
		return m_playerModel;
	}
}
