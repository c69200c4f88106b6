/*
 * Routes profile loads, saves and resets to the storage back ends. The local PlayerPrefs back end
 * does the work: it answers synchronously, its load always gives a profile and it keeps no state
 * between calls, so a save made from inside a load callback is written at once. The cloud back
 * end (GooglePlayPersistenceProvider) joins at the points marked "Cloud".
 */
using System;

public class UserProfilePersistenceManager
{
    private IUserProfilePersistenceProvider m_localProvider;

    public UserProfilePersistenceManager()
    {
        m_localProvider = new PlayerPrefsPersistenceProvider();
    }

    /// <summary>
    /// Calls p_onLoaded once with the stored profile, or a new one when none is stored.
    /// </summary>
    public void LoadProfile(Action<UserProfile> p_onLoaded)
    {
        // Cloud: a profile the cloud returns is merged with this one (UserProfile.Merge) before
        // p_onLoaded, and the result written back.
        m_localProvider.Load(p_onLoaded);
    }

    /// <summary>
    /// Stores the profile, then calls p_onSaved with it, or with null when it was not stored.
    /// </summary>
    public void SaveProfile(UserProfile p_profile, Action<UserProfile> p_onSaved)
    {
        // Cloud: the cloud copy is written after the local one; its refusal while busy does not
        // fail the save.
        m_localProvider.Save(p_profile, p_onSaved);
    }

    /// <summary>
    /// Deletes the stored profile.
    /// </summary>
    public void ResetData()
    {
        // Cloud: the cloud copy is deleted too.
        m_localProvider.ResetData();
    }
}
