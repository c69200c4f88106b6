/*
 * The upgrades the player has installed, as the bonus added to each car property (indexed by
 * UpgradeType) and as a bit mask of the upgrade types in use (bit = 1 << type).
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.branevia.retroracers.model.item.game.upgrade;
using com.branevia.retroracers.model.item.player.upgrade;

public class UpgradeManager : MonoBehaviour
{
	public int ActiveUpgradesMask
	{
		get
		{
			int mask = 0;
			List<Upgrade> upgrades = GetInstalledUpgrades();
			for (int i = 0; i < upgrades.Count; i++)
			{
				mask |= 1 << (int)upgrades[i].Type;
			}
			return mask;
		}
	}

	public List<float> GetUpgradeValues()
	{
		List<float> values = new List<float>();
		int count = Enum.GetValues(typeof(UpgradeType)).Length;
		for (int i = 0; i < count; i++)
		{
			values.Add(0f);
		}

		List<Upgrade> upgrades = GetInstalledUpgrades();
		for (int i = 0; i < upgrades.Count; i++)
		{
			values[(int)upgrades[i].Type] += upgrades[i].Value;
		}
		return values;
	}

	private List<Upgrade> GetInstalledUpgrades()
	{
		List<Upgrade> upgrades = new List<Upgrade>();
		List<PlayerUpgrade> installed = UserProfilePersistence.Instance.UserProfile.Upgrades;
		for (int i = 0; i < installed.Count; i++)
		{
			Upgrade upgrade = GameItemContainer.Instance.GetGameItem<Upgrade>(installed[i].BaseGameItemId);
			if (upgrade != null)
			{
				upgrades.Add(upgrade);
			}
		}
		return upgrades;
	}
}
