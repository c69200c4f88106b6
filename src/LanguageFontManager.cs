/*
 * At Start, picks a font for the current language: the first OverrideInfos entry whose Language
 * matches, otherwise DefaultFont. It then assigns that font to every loaded Text, inactive ones
 * included, whose font name passes ShouldOverride, and logs how many were changed out of the
 * total.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

/// <summary>
/// <para>Limits: can only work with `Text`s</para>
/// </summary>
public class LanguageFontManager : MonoBehaviour
{
    [Tooltip("This is the font all the texts will be set if there are no overrides.")]
    public Font DefaultFont;

    [Tooltip("Defines the list of overridden fonts for specific languages.")]
    public List<LanguageFontInfo> OverrideInfos;

    void Start()
    {
        UpdateFonts();
    }

    private void UpdateFonts()
    {
        string lang = TextLocalization.CurrentLanguage;

        Font currentFont = DefaultFont;
        for (int i = 0; i < OverrideInfos.Count; i++)
        {
            if (OverrideInfos[i].Language.Equals(lang))
            {
                currentFont = OverrideInfos[i].FontOverride;
                break;
            }
        }

        // A matching entry with no FontOverride, or a missing DefaultFont when nothing matches,
        // leaves every Text untouched.
        if (currentFont != null)
        {
            Text[] texts = Resources.FindObjectsOfTypeAll<Text>();

            int nbOverrides = 0;
            for (int i = 0; i < texts.Length; i++)
            {
                Text t = texts[i];

                if (t.font != null && ShouldOverride(t.font))
                {
                    t.font = currentFont;
                    nbOverrides++;
                }
            }

            Debug.LogFormat("[LanguageFontManager] Overridden {0} fonts out of {1} ", nbOverrides, texts.Length);
        }
    }

    /// <summary>
    /// Overrides only fonts whose name has an underscore and whose second part is not an integer.
    /// Name_SDF_1 splits into [Name][SDF][1] and is replaced; Name_1 splits into [Name][1] and is
    /// kept; a name with no underscore is always kept.
    /// </summary>
    private bool ShouldOverride(Font p_font)
    {
        // `.split` returns the texts parts without the separator.
        // We split because LibelSansGreek fonts are suffixed with _1 (eg.  LibelSansGreek_SDF_1)
        // There are 2 cases:
        // - Original font     : Split (3parts) = [LibelSansGreek] [SDF] [1]
        // - Overridden fonts  : Split (2parts) = [LibelSansGreek] [1]

        string[] parts = p_font.name.Split('_');

        if (parts.Length <= 1)
        {
            return false;
        }

        int value;
        bool isInt = int.TryParse(parts[1], out value);

        return !isInt;
    }

    [System.Serializable]
    public struct LanguageFontInfo
    {
        public string Language;
        public Font FontOverride;
    }
}
