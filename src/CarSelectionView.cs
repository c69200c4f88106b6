/*
 * Car selection: the arrows step through the cars the player owns. The car shown is the chosen
 * one: it becomes the profile's last chosen car and StaticData.CarId, its name, preview and stats
 * (with the installed upgrades added) are shown and its sting plays. Opening the screen shows the
 * last chosen car.
 */
using System.Collections.Generic;
using com.branevia.platform;
using com.branevia.retroracers.model.item.game.upgrade;
using com.branevia.retroracers.model.item.player.upgrade;
using UnityEngine;
using UnityEngine.UI;

public class CarSelectionView : MonoBehaviour
{
    [SerializeField]
    private Text m_txtCarName;
    [SerializeField]
    private RawImage m_imgCar;
    [SerializeField]
    private List<CarStatsElement> m_stats;
    [SerializeField]
    private PlayCurrentCarModelSting m_sting;

    private List<CarModel> m_cars = new List<CarModel>();
    private int m_index;

    private void OnEnable()
    {
        m_cars.Clear();
        List<PlayerCarModel> v_ownedCars = PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerCarModel>();
        for (int i = 0; i < v_ownedCars.Count; i++)
        {
            CarModel v_car = GameItemContainer.Instance.GetGameItem<CarModel>(v_ownedCars[i].BaseGameItemId);
            if (v_car != null)
            {
                m_cars.Add(v_car);
            }
        }

        string v_lastChosenCar = UserProfilePersistence.Instance.GetLastChosenCar();
        SelectCar(Mathf.Max(0, m_cars.FindIndex(p_car => p_car.ItemId == v_lastChosenCar)));
    }

    public void TriggerArrowRight()
    {
        SelectCar(m_index + 1);
    }

    public void TriggerArrowLeft()
    {
        SelectCar(m_index - 1);
    }

    private void SelectCar(int p_index)
    {
        if (m_cars.Count == 0)
        {
            return;
        }

        m_index = (p_index + m_cars.Count) % m_cars.Count;
        CarModel v_car = m_cars[m_index];

        UserProfilePersistence.Instance.SetLastChosenCar(v_car.ItemId);
        StaticData.CarId = v_car.ItemId;

        m_txtCarName.text = v_car.Name;
        m_imgCar.texture = Resources.Load(string.Format("car_previews/{0}", v_car.ItemId)) as Texture;

        int v_count = System.Enum.GetValues(typeof(UpgradeType)).Length;
        List<float> v_upgradeValues = new List<float>(new float[v_count]);
        List<PlayerUpgrade> v_installed = PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerUpgrade>();
        for (int i = 0; i < v_installed.Count; i++)
        {
            Upgrade v_upgrade = GameItemContainer.Instance.GetGameItem<Upgrade>(v_installed[i].BaseGameItemId);
            if (v_upgrade != null)
            {
                v_upgradeValues[(int)v_upgrade.Type] += v_upgrade.Value;
            }
        }

        List<float> v_carValues = new List<float>(new float[v_count]);
        v_carValues[(int)UpgradeType.MaxSpeed] = v_car.MaxSpeedInKPH;
        v_carValues[(int)UpgradeType.Steering] = v_car.TurningStrength;
        v_carValues[(int)UpgradeType.MaxFuel] = v_car.TankCapacity;

        // Acceleration is shown as the 0-100 km/h time; the upgrades' share is the change they make to it.
        float v_zeroTo100 = CarModelUtils.GetZeroTo100(v_car, null);
        v_carValues[(int)UpgradeType.CarAcceleration] = v_zeroTo100;
        v_upgradeValues[(int)UpgradeType.CarAcceleration] = CarModelUtils.GetZeroTo100(v_car, null, v_upgradeValues[(int)UpgradeType.CarAcceleration]) - v_zeroTo100;

        for (int i = 0; i < m_stats.Count; i++)
        {
            m_stats[i].SetElement(v_carValues, v_upgradeValues);
        }

        m_sting.PlayCarSting();
    }
}
