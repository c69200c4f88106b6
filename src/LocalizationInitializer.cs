/*
 * Initializes localization in Awake, then switches to the profile's saved language if a profile
 * exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizationInitializer : MonoBehaviour
{
    void Awake ()
    {
        TextLocalization.Init();

        if (UserProfilePersistence.Instance.UserProfile != null)
        {
            TextLocalization.SelectLanguage(UserProfilePersistence.Instance.UserProfile.SelectedLanguage);
        }
    }
}
