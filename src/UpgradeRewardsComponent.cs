/*
 * Upgrade board of the results screen: the race title and the upgrades the player does not own
 * yet, one label each. Installing one hands it to the results controller (which adds it to the
 * profile and clears the pending flag), keeps the profile, shows the installed mark and plays its
 * clip on the results view's Animation. The race's rewards mark shows only when the race gave
 * rewards. It is the last board: the buttons that leave the race show with it.
 */
using System.Collections.Generic;
using Branevia.HorizonChase.UINavigation.Context;
using com.branevia.platform;
using com.branevia.retroracers.model.item.game.upgrade;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeRewardsComponent : MonoBehaviour
{
    private const string s_installedClip = "upgrade_installed";

    [SerializeField]
    private Text m_txtTitle;
    [SerializeField]
    private List<Text> m_txtUpgrades;
    [SerializeField]
    private GameObject m_goInstalled;
    [SerializeField]
    private GameObject m_goRewardsInfo;
    [SerializeField]
    private GameObject m_goLeaveButtons;

    private Animation m_animation;
    private List<Upgrade> m_offeredUpgrades = new List<Upgrade>();

    public void SetTitle(string p_raceName)
    {
        m_txtTitle.text = TextLocalization.Localize(p_raceName);
    }

    public void SetUpgrades(Animation p_animation)
    {
        m_animation = p_animation;
        m_offeredUpgrades.Clear();

        List<Upgrade> v_upgrades = GameItemContainer.Instance.GetItemsOfType<Upgrade>();
        for (int i = 0; i < v_upgrades.Count; i++)
        {
            if (!PlayerItemContainer.Instance.HasPlayerItem(v_upgrades[i].ItemId))
            {
                m_offeredUpgrades.Add(v_upgrades[i]);
            }
        }

        for (int i = 0; i < m_txtUpgrades.Count; i++)
        {
            bool v_offered = i < m_offeredUpgrades.Count;
            m_txtUpgrades[i].gameObject.SetActive(v_offered);
            m_txtUpgrades[i].text = v_offered ? TextLocalization.Localize(m_offeredUpgrades[i].ItemName) : string.Empty;
        }

        m_goInstalled.SetActive(false);
    }

    public void SetShowRewards(bool p_showRewards)
    {
        m_goRewardsInfo.SetActive(p_showRewards);
    }

    private void OnEnable()
    {
        m_goLeaveButtons.SetActive(true);
        HudController.ChangeNavContext(UINavContextId.UpgradeUnlockedScreen);
    }

    /// <summary>
    /// Installs the offered upgrade at p_index (the order of the labels); one per board.
    /// </summary>
    public void OnInstallClick(int p_index)
    {
        if (m_goInstalled.activeSelf || p_index < 0 || p_index >= m_offeredUpgrades.Count)
        {
            return;
        }

        RRApplication.Instance.UI.ResultsRewards.OnInstallClick(m_offeredUpgrades[p_index]);
        UserProfilePersistence.Instance.CommitProfile();
        m_goInstalled.SetActive(true);
        m_animation.Play(s_installedClip);
    }
}
