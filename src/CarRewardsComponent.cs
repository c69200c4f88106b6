/*
 * Car board of the results screen: the race title and the car the race unlocked (its name and
 * preview from car_previews/<carId>). Its next button leads to the pending upgrade; without one,
 * the board shows the buttons that leave the race instead. The race's rewards mark shows only
 * when the race gave rewards.
 */
using Branevia.HorizonChase.UINavigation.Context;
using UnityEngine;
using UnityEngine.UI;

public class CarRewardsComponent : MonoBehaviour
{
    [SerializeField]
    private Text m_txtTitle;
    [SerializeField]
    private Text m_txtCarName;
    [SerializeField]
    private RawImage m_imgCar;
    [SerializeField]
    private GameObject m_goRewardsInfo;
    [SerializeField]
    private GameObject m_goNextButton;
    [SerializeField]
    private GameObject m_goLeaveButtons;
    [SerializeField]
    private UpgradeRewardsComponent m_upgradeRewardsBoard;

    private bool m_hasUpgrade;

    public void SetNextButton(bool p_hasUpgrade, bool p_hasRewards)
    {
        m_hasUpgrade = p_hasUpgrade;
        m_goRewardsInfo.SetActive(p_hasRewards);
    }

    public void SetTitle(string p_raceName)
    {
        m_txtTitle.text = TextLocalization.Localize(p_raceName);
    }

    public void SetCar(string p_carId)
    {
        CarModel v_car = GameItemContainer.Instance.GetGameItem<CarModel>(p_carId);
        m_txtCarName.text = v_car != null ? v_car.Name : p_carId;
        m_imgCar.texture = Resources.Load(string.Format("car_previews/{0}", p_carId)) as Texture;
    }

    private void OnEnable()
    {
        m_goNextButton.SetActive(m_hasUpgrade);
        m_goLeaveButtons.SetActive(!m_hasUpgrade);
        HudController.ChangeNavContext(UINavContextId.CarUnlockedScreen);
    }

    public void OnNextClick()
    {
        gameObject.SetActive(false);
        m_upgradeRewardsBoard.gameObject.SetActive(true);
    }
}
