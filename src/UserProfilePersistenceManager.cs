/*
 * Routes profile loads, saves and resets to the storage back ends. The local PlayerPrefs back end
 * always does the work: it answers synchronously, its load always gives a profile and it keeps no
 * state between calls, so a save made from inside a load callback is written at once. While the
 * player is signed in to Google Play, the cloud back end (GooglePlayPersistenceProvider) joins:
 * a load merges the cloud copy, when there is one, into the local one (UserProfile.Merge) and
 * writes the result back to both, a save writes the cloud copy after the local one, and a reset deletes both. The cloud
 * runs one operation at a time and refuses others while busy; a refused cloud save does not fail
 * the save, the next one carries the profile.
 */
using System;
using Branevia.Utilities;
using UnityEngine;

public class UserProfilePersistenceManager
{
    private IUserProfilePersistenceProvider m_localProvider;
    private IUserProfilePersistenceProvider m_cloudProvider;

    public UserProfilePersistenceManager()
    {
        m_localProvider = new PlayerPrefsPersistenceProvider();
        m_cloudProvider = new GooglePlayPersistenceProvider();
    }

    private bool UseCloud
    {
        get { return SocialManager.Instance.IsAuthenticated; }
    }

    /// <summary>
    /// Calls p_onLoaded once with the stored profile, or a new one when none is stored.
    /// </summary>
    public void LoadProfile(Action<UserProfile> p_onLoaded)
    {
        m_localProvider.Load((UserProfile p_local) =>
        {
            if (!UseCloud)
            {
                p_onLoaded.SafeCall(p_local);
                return;
            }

            m_cloudProvider.Load((UserProfile p_cloud) =>
            {
                if (p_cloud == null)
                {
                    p_onLoaded.SafeCall(p_local);
                    return;
                }

                UserProfile profile = UserProfile.Merge(p_local, p_cloud);
                p_onLoaded.SafeCall(profile);
                // The cloud provider is still busy with this load while its callback runs, so the
                // merged profile is written back once the frame ends.
                CoroutineTools.InvokeLater(new WaitForEndOfFrame(), () => SaveProfile(profile, null));
            });
        });
    }

    /// <summary>
    /// Stores the profile, then calls p_onSaved with it, or with null when it was not stored.
    /// </summary>
    public void SaveProfile(UserProfile p_profile, Action<UserProfile> p_onSaved)
    {
        m_localProvider.Save(p_profile, p_onSaved);
        if (p_profile != null && UseCloud)
        {
            m_cloudProvider.Save(p_profile, null);
        }
    }

    /// <summary>
    /// Deletes the stored profile.
    /// </summary>
    public void ResetData()
    {
        m_localProvider.ResetData();
        if (UseCloud)
        {
            m_cloudProvider.ResetData();
        }
    }
}
