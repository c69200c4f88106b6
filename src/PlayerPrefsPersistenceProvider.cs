/*
 * Stores the profile as one JSON string under a single PlayerPrefs key, using LitJson. Every
 * operation runs synchronously, and Load hands the result of LoadSynchronous to its callback
 * before returning. Loading never yields null: a missing key, an empty string or a failed
 * conversion each produce a fresh default profile. Save refuses a null profile and reports failure
 * by passing null to its callback.
 */
using LitJson;

using System;

using UnityEngine;

/// <summary>
/// Saves and load user profile data using <c>UnityEngine.PlayerPrefs</c>.
/// </summary>
public class PlayerPrefsPersistenceProvider : IUserProfilePersistenceProvider
{
    /// <summary>
    /// The key to use with <c>PlayerPrefs</c>.
    /// </summary>
    private const string USER_PROFILE_KEY = "user_profile";

    /// <summary>
    /// Loads user profile from the player's default savings directory.
    /// </summary>
    public void Load(Action<UserProfile> p_profileLoadedCallback)
    {
        // The callback runs before Load returns, so callers get the profile in the same frame.
        p_profileLoadedCallback.SafeCall(this.LoadSynchronous());
    }

    /// <summary>
    /// Stores a specified user profile on the player's default savings directory.
    /// </summary>
    public void Save(UserProfile p_profile, Action<UserProfile> p_profileStoredCallback)
    {
        if (p_profile == null)
        {
            Debug.LogError("PlayerPrefsPersistenceProvider::Save() Won't save a null profile. Ask to ResetData() instead.");
            p_profileStoredCallback.SafeCall(null);
            return;
        }

        // An empty conversion result is treated as failure, and nothing is written in that case.
        string json = JsonMapper.ToJson(p_profile);
        if (string.IsNullOrEmpty(json))
        {
            Debug.LogError("PlayerPrefsPersistenceProvider::Save() Couldn't convert profile do Json.");
            p_profileStoredCallback.SafeCall(null);
            return;
        }

        PlayerPrefs.SetString(USER_PROFILE_KEY, json);
        // Calling Save writes the preferences to storage now, so the profile survives even if the
        // application does not close normally.
        PlayerPrefs.Save();

        // On success the callback receives the same instance that was passed in.
        p_profileStoredCallback.SafeCall(p_profile);
    }

    /// <summary>
    /// Deletes any saved data.
    /// </summary>
    public void ResetData()
    {
        // With no stored key there is nothing to delete, and since ResetData has no callback, this
        // case is only logged.
        if (!PlayerPrefs.HasKey(USER_PROFILE_KEY))
        {
            Debug.LogError("PlayerPrefsPersistenceProvider::ResetData() No UserProfile to reset.");
            return;
        }

        PlayerPrefs.DeleteKey(USER_PROFILE_KEY);
        PlayerPrefs.Save();

        Debug.Log("PlayerPrefsPersistenceProvider::ResetData() Data reset.");
    }

    /// <summary>
    /// Loads a saved <c>UserProfile</c> synchronously on the player's default savings directory.
    /// </summary>
    public UserProfile LoadSynchronous()
    {
        UserProfile profile = null;

        // Each fallback below logs why it used a new default profile, so callers always get a
        // usable profile even on first launch.
        if (!PlayerPrefs.HasKey(USER_PROFILE_KEY))
        {
            Debug.LogWarning("PlayerPrefsPersistenceProvider::Load() Couldn't find a saved UserProfile in PlayerPrefs. Creating a new one instead.");
            profile = new UserProfile();
        }
        else
        {
            string json = PlayerPrefs.GetString(USER_PROFILE_KEY);
            if (string.IsNullOrEmpty(json))
            {
                Debug.LogError("PlayerPrefsPersistenceProvider::Load() Couldn't load a saved UserProfile in PlayerPerfs. Creating a new one instead.");
                profile = new UserProfile();
            }
            else
            {
                try
                {
                    profile = JsonMapper.ToObject<UserProfile>(json);
                }
                catch (JsonException)
                {
                    profile = null;
                }
                // The null check covers a conversion that fails or produces no object, which again
                // falls back to a default profile.
                if (profile == null)
                {
                    Debug.LogError("PlayerPrefsPersistenceProvider::Load() Couldn't convert UserProfile from Json. Creating a new one instead.");
                    profile = new UserProfile();
                }
            }
        }

        return profile;
    }
}
