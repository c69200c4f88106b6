/*
 * Shows a car's top speed including upgrades, optionally scaled by the map's masking factor and
 * converted to the player's preferred unit.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaxSpeedCarStatsElement : CarStatsElement
{
    #region Public methods
    public override void SetElement(List<float> p_carValues, List<float> p_upgradeValues)
    {
        base.SetElement(p_carValues, p_upgradeValues);

        // The base call fills m_carValue and m_combinedUpgradeValue, so it must run first.
        float v_speed = m_carValue + m_combinedUpgradeValue;

        if (RRMap.Instance.Configuration.ActivateSpeedMasking)
        {
            v_speed *= RRMap.Instance.Configuration.SpeedMaskingFactor;
        }

        if (UserProfilePersistence.Instance.UserProfile.FavoriteSpeedUnity == SpeedConverterUtils.SpeedUnity.MilesPerHour)
        {
            v_speed = SpeedConverterUtils.ConvertSpeed(
                SpeedConverterUtils.SpeedUnity.KilometersPerHour,
                SpeedConverterUtils.SpeedUnity.MilesPerHour,
                v_speed);
        }

        // The localization key is the unit enum's name in lowercase plus "_abbreviation".
        string v_abbreviationLocalization = UserProfilePersistence.Instance.UserProfile.FavoriteSpeedUnity.ToString().ToLower() + "_abbreviation";
        // The "00" format rounds to a whole number with at least two digits, so 7.6 shows as 08
        // and 215.4 as 215.
        m_txtInfo.text = string.Format("{0:00} {1}", v_speed, TextLocalization.Localize(v_abbreviationLocalization));
    }
    #endregion
}
