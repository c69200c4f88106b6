/*
 * Keeps the player's UserProfile in a single Google Play Games cloud save and offers load, save
 * and delete through one shared state machine. Each public call checks sign-in and that the
 * provider is Idle, records its activity in m_currentState, and opens the save file.
 * OnSavedGameOpened then branches on that state to read, commit or delete. Conflicting cloud
 * copies met while opening are folded into m_profileToMerge and merged into the data being loaded
 * or saved. Callbacks are held in one-shot events that the two Dispatch methods fire, clear and
 * follow by returning to Idle, so only one operation runs at a time.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.SavedGame;

using System;

using UnityEngine;

/// <summary>
/// Google play implementation of IUserProfilePersistenceProvider.
/// </summary>
/// <remarks>
/// <para>All saves are stored under a file named <c>horizon_cloud_save</c>.</para>
/// <para><see cref="OpenSavedGame(string)"/> and subsequent calls perform a merge with conflicting saves in this scenario:</para>
/// <list type="bullet">
///  <item>User has saved profile progress on at least two devices locally.</item>
///  <item>User signs in for the first time on yet another device and decides to load progress from cloud</item>
/// </list>
/// <para>In this case, <see cref="OpenSavedGame(string)"/> will merge all three profiles to create a superset with the following criteria:</para>
/// <list type="bullet">
///  <item><see cref="UserProfile.LastUnlockedCup" /> will be the highest regardless of game mode.</item>
///  <item>Progress per cup will be the highest found among the three profiles.</item>
/// </list>
/// <para>After a conflict merge, the current open save will be deleted and an overwrite will be written for the merged progress. The conflict resolution is silent and has no UI.</para>
/// </remarks>
public class GooglePlayPersistenceProvider : IUserProfilePersistenceProvider
{
    /// <summary>
    /// Name of the file to save and load progress from in the player's cloud account.
    /// </summary>
    private const string SAVE_FILENAME = "horizon_cloud_save";

    /// <summary>
    /// These are the possible state of a <c>GooglePlayPersistenceProvider</c> instance.
    /// </summary>
    private enum ActivityState
    {
        /// <summary>
        /// Only Idle accepts a new Load, Save or ResetData, and every finishing path, successful or
        /// not, returns the provider here.
        /// </summary>
        Idle,
        Saving,
        Loading,
        Deleting
    }

    /// <summary>
    /// The current state of the provider.
    /// </summary>
    private ActivityState m_currentState;

    /// <summary>
    /// Cached save file metadata raised by the event <c>OnSavedGameOpened(...)</c>.
    /// </summary>
    private ISavedGameMetadata m_cachedSavedGame;

    /// <summary>
    /// Instance of the <c>UserProfile</c> that has been saved on this device. Used for merging with other instances in conflict resolution.
    /// </summary>
    private UserProfile m_profileToMerge;

    /// <summary>
    /// Instance of the <c>UserProfile</c> that is to be saved on the player's save file.
    /// </summary>
    private UserProfile m_profileToSave;

    /// <summary>
    /// Callback for when the user profile query finishes.
    /// </summary>
    private event Action<UserProfile> m_onProfileLoaded;

    /// <summary>
    /// Callback for when the profile storing finishes.
    /// </summary>
    private event Action<UserProfile> m_onProfileStored;

    /// <summary>
    /// Loads user profile from the player's default savings directory.
    /// </summary>
    public void Load(Action<UserProfile> p_profileLoadedCallback)
    {
        // The callback is attached before the checks so that the sign-in exit below still reaches
        // it, with null, through DispatchProfileLoaded.
        this.m_onProfileLoaded += p_profileLoadedCallback;

        if (!SocialManager.Instance.IsAuthenticated)
        {
            Debug.Log("[GooglePlayPersistenceProvider] Cannot load profile: unauthenticated");
            this.DispatchProfileLoaded(null);
            return;
        }

        // Only one cloud operation may be in flight, because the open, conflict and read callbacks
        // all read the shared fields and m_currentState to decide what to do.
        if (this.m_currentState != ActivityState.Idle)
        {
            Debug.Log("[GooglePlayPersistenceProvider] Error loading profile, profiler is busy: " + this.m_currentState);
            // Only this caller hears null; the operation in flight keeps its state and callbacks.
            this.m_onProfileLoaded -= p_profileLoadedCallback;
            p_profileLoadedCallback.SafeCall(null);
            return;
        }

        // Loading must be set before opening, because OnSavedGameOpened uses it to choose reading
        // the data over committing or deleting.
        this.m_currentState = ActivityState.Loading;
        this.OpenSavedGame(SAVE_FILENAME);
    }

    /// <summary>
    /// Stores a specified user profile on the player's default savings directory.
    /// </summary>
    public void Save(UserProfile p_profile, Action<UserProfile> p_profileStoredCallback)
    {
        // As in Load, attaching first lets the sign-in and null-profile exits report null through
        // DispatchProfileSaved.
        this.m_onProfileStored += p_profileStoredCallback;

        if (!SocialManager.Instance.IsAuthenticated)
        {
            Debug.Log("[GooglePlayPersistenceProvider] Cannot save profile: unauthenticated");
            this.DispatchProfileSaved(null);
            return;
        }

        if (this.m_currentState != ActivityState.Idle)
        {
            Debug.Log("[GooglePlayPersistenceProvider] Error saving profile, profiler is busy: " + this.m_currentState);
            // Only this caller hears null; the operation in flight keeps its state and callbacks.
            this.m_onProfileStored -= p_profileStoredCallback;
            p_profileStoredCallback.SafeCall(null);
            return;
        }

        if (p_profile == null)
        {
            Debug.Log("[GooglePlayPersistenceProvider] Error: cannot save a null profile, call ResetData instead.");
            this.DispatchProfileSaved(null);
            return;
        }

        this.m_currentState = ActivityState.Saving;
        // The profile is held until the file opens, because the commit happens in
        // OnSavedGameOpened and may first merge cached conflict copies into it.
        this.m_profileToSave = p_profile;

        this.OpenSavedGame(SAVE_FILENAME);
    }

    /// <summary>
    /// Deletes any saved data.
    /// </summary>
    public void ResetData()
    {
        // Deleting has no callback, so a refused request is only logged.
        if (!SocialManager.Instance.IsAuthenticated)
        {
            Debug.Log("[GooglePlayPersistenceProvider] Cannot reset profile: unauthenticated");
            return;
        }

        if (this.m_currentState != ActivityState.Idle)
        {
            Debug.Log("[GooglePlayPersistenceProvider] Error deleting profile, profiler is busy: " + this.m_currentState);
            return;
        }

        // The file is opened first because the client deletes by metadata, and only the open
        // callback supplies that metadata.
        this.m_currentState = ActivityState.Deleting;
        this.OpenSavedGame(SAVE_FILENAME);
    }

    /// <summary>
    /// Loads a saved <c>UserProfile</c> synchronously on the player's default savings directory.
    /// </summary>
    public UserProfile LoadSynchronous()
    {
        // Save access here works only through callbacks, so this always returns null and callers
        // that need a profile must use Load.
        Debug.Log("[GooglePlayPersistenceProvider] LoadSynchronous not supported.");
        return null;
    }

    /// <summary>
    /// Activates the saved games UI and waits until the player chooses a save file to continue.
    /// </summary>
    private void ShowSelectUI()
    {
        Debug.Log("[GooglePlayPersistenceProvider] Opening saved game UI...");

        // At most five saves are listed and the create and delete buttons are hidden, so the
        // player can only pick an existing save; the choice arrives in OnSavedGameSelected.
        uint maxNumToDisplay = 5;
        bool allowCreateNew = false;
        bool allowDelete = false;

        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.ShowSelectSavedGameUI("Select saved game", maxNumToDisplay, allowCreateNew, allowDelete, this.OnSavedGameSelected);
    }

    /// <summary>
    /// Raised when the user finish using the saved games UI.
    /// </summary>
    private void OnSavedGameSelected(SelectUIStatus p_status, ISavedGameMetadata p_game)
    {
        if (p_status == SelectUIStatus.SavedGameSelected)
        {
            Debug.Log("[GooglePlayPersistenceProvider] Selected saved game:  " + p_game);

            // A selected save without a file name falls back to the standard file, so the open
            // below never leads back into this UI.
            string filename = p_game.Filename;
            if (string.IsNullOrEmpty(filename))
            {
                filename = SAVE_FILENAME;
            }

            this.OpenSavedGame(filename);
        }
        else
        {
            Debug.Log("[GooglePlayPersistenceProvider] Something went wrong selecting a saved game: " + p_status);
            // Cancelling or any other status ends a load with null, which also returns the
            // provider to Idle.
            this.DispatchProfileLoaded(null);
        }
    }

    /// <summary>
    /// Attempts to open a save file. If the file name is <c>null</c>, don't open anything and instead display the standard UI.
    /// </summary>
    private void OpenSavedGame(string p_filename)
    {
        // An empty name shows the picker instead of opening a file; the file is reopened for every
        // load, save and delete.
        if (string.IsNullOrEmpty(p_filename))
        {
            this.ShowSelectUI();
        }
        else
        {
            Debug.Log("[GooglePlayPersistenceProvider] Opening save game " + p_filename + "...");

            // Cleared before each open so that conflict copies cached by an earlier open are never
            // merged into this operation.
            this.m_profileToMerge = null;
            // createIfMissing lets the first save on a new account open a fresh file instead of
            // failing, and ReadCacheOrNetwork allows a cached copy to be used when one is
            // available.
            bool createIfMissing = true;

            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
            // This class resolves conflicts in OnConflictDetected before OnSavedGameOpened is
            // raised with the opened metadata.
            savedGameClient.OpenWithManualConflictResolution(p_filename, DataSource.ReadCacheOrNetwork, createIfMissing, this.OnConflictDetected, OnSavedGameOpened);
        }
    }

    /// <summary>
    /// Raised by <c>OpenSavedGame(...)</c> when conflicting saves are found: caches the unmerged profile to be merged later.
    /// </summary>
    private void OnConflictDetected(IConflictResolver p_resolver, ISavedGameMetadata p_original, byte[] p_originalData, ISavedGameMetadata p_unmerged, byte[] p_unmergedData)
    {
        Debug.Log("[GooglePlayPersistenceProvider] Conflict detected trying to open save game.");
        // If either copy has no data there is nothing to deserialize, so nothing is cached, but
        // the original is still chosen below.
        if (p_originalData != null && p_unmergedData != null)
        {
            Debug.LogFormat("[GooglePlayPersistenceProvider] Selecting ({0}) profile and caching ({1}) profile to be merged later.", p_original, p_unmerged);
            UserProfile unmergedProfile = UserProfile.Deserialize(p_unmergedData);
            // The first unmerged copy is kept as is and later ones are merged into it, so repeated
            // conflict calls build one combined profile. Example: with copies B and C conflicting
            // with original A, m_profileToMerge becomes B, then Merge(B, C).
            this.m_profileToMerge = this.m_profileToMerge == null ? unmergedProfile : UserProfile.Merge(this.m_profileToMerge, unmergedProfile);
        }

        // Always selects the original, regardless of date. The merge will happen on the subsequent call of OnSavedGameOpened...
        p_resolver.ChooseMetadata(p_original);
    }

    /// <summary>
    /// Raised by <c>OpenSavedGame(...)</c> once the save is open: merges conflicts and eventually reads the game data.
    /// </summary>
    private void OnSavedGameOpened(SavedGameRequestStatus p_status, ISavedGameMetadata p_game)
    {
        if (p_status == SavedGameRequestStatus.Success)
        {
            // The state set by Load, Save or ResetData picks the branch, and each branch carries
            // on the operation the open was started for.
            if (this.m_currentState == ActivityState.Loading)
            {
                Debug.Log("[GooglePlayPersistenceProvider] Successfully opened save game. Loading game data for " + p_game + "...");

                ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
                // Reading is a second asynchronous step, and OnSavedGameDataRead receives the
                // bytes and finishes the load.
                savedGameClient.ReadBinaryData(p_game, this.OnSavedGameDataRead);
            }
            else if (this.m_currentState == ActivityState.Saving)
            {
                if (this.m_profileToSave != null)
                {
                    // Any conflict copies cached during this open are folded in, so the commit
                    // writes their progress too and the callback later reports the merged profile.
                    if (this.m_profileToMerge != null)
                    {
                        this.m_profileToSave = UserProfile.Merge(this.m_profileToSave, this.m_profileToMerge);
                    }

                    // Encodes the profile into binary data.
                    byte[] savedData = UserProfile.Serialize(this.m_profileToSave);

                    // Defines the game metadata
                    TimeSpan playtime = TimeSpan.FromSeconds(this.m_profileToSave.TotalRaceTime);
                    // Together with the playtime above, which reads TotalRaceTime as seconds (90
                    // gives 1 min 30 s), this description is stored as metadata next to the
                    // serialized bytes.
                    string description = string.Format("Saved game with {0} total tokens. Last unlocked cup: {1}", this.m_profileToSave.NumberOfTokens, this.m_profileToSave.LastUnlockedCup);

                    // SaveGame commits asynchronously, and the save callback fires later from
                    // OnSavedGameWritten.
                    this.SaveGame(p_game, savedData, playtime, description);
                }
                else
                {
                    Debug.Log("[GooglePlayPersistenceProvider] Error trying to save profile: cached profile to save is null");
                    this.DispatchProfileSaved(null);
                }
            }
            else if (this.m_currentState == ActivityState.Deleting)
            {
                Debug.LogFormat("[GooglePlayPersistenceProvider] Deleting {0} save;", p_game);
                
                ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
                // No callback exists for deleting, so the state returns to Idle as soon as the
                // delete is requested, without waiting on any result.
                savedGameClient.Delete(p_game);
                this.m_currentState = ActivityState.Idle;
            }
        }
        else
        {
            Debug.Log("[GooglePlayPersistenceProvider] Error opening save game: " + p_status);
            
            // Load and save failures go through their dispatchers, which fire the callback with
            // null and reset to Idle; a failed delete has no callback, so only the state is reset.
            if (this.m_currentState == ActivityState.Loading)
            {
                this.DispatchProfileLoaded(null);
            }
            else if (this.m_currentState == ActivityState.Saving)
            {
                this.DispatchProfileSaved(null);
            }
            else
            {
                this.m_currentState = ActivityState.Idle;
            }
        }
    }

    /// <summary>
    /// Raised by <c>OnSavedGameOpened(...)</c>: Reads game data from the cloud.
    /// </summary>
    private void OnSavedGameDataRead(SavedGameRequestStatus status, byte[] data)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            Debug.Log("[GooglePlayPersistenceProvider] Game data successfully loaded.");

            UserProfile profile = UserProfile.Deserialize(data);

            // With a cached conflict copy, the merged result is written back to the cloud before
            // the load completes, so the file itself holds the combined progress.
            if (this.m_profileToMerge != null)
            {
                Debug.Log("[GooglePlayPersistenceProvider] Cached conflict profile found. Merging and saving...");

                profile = UserProfile.Merge(profile, this.m_profileToMerge);
                // The state must be Idle first, otherwise Save would see Loading and refuse as
                // busy. m_profileToMerge was already used above, which matters because Save's
                // reopen clears it. m_onProfileLoaded stays attached so that OnMergedProfileSaved
                // can fire it.
                this.m_currentState = ActivityState.Idle;
                this.Save(profile, this.OnMergedProfileSaved);
            }
            else
            {
                // Without conflicts, the read profile goes straight to the load callbacks.
                this.DispatchProfileLoaded(profile);
            }
        }
        else
        {
            Debug.Log("[GooglePlayPersistenceProvider] Error loading game data: " + status);
            this.DispatchProfileLoaded(null);
        }
    }

    /// <summary>
    /// Raised trough <c>OnSavedGameDataRead()</c>. Called when a merged profile is successfully saved.
    /// </summary>
    private void OnMergedProfileSaved(UserProfile p_profile)
    {
        // This runs as the save callback of the merge write, and either way it completes the
        // pending load: with the merged profile on success, or with null on failure.
        if (p_profile != null)
        {
            Debug.Log("[GooglePlayPersistenceProvider] Conflict merge successfully saved.");

            this.DispatchProfileLoaded(p_profile);
        }
        else
        {
            Debug.Log("[GooglePlayPersistenceProvider] Error while trying to save the merged profile.");
            this.DispatchProfileLoaded(null);
        }
    }

    /// <summary>
    /// Dispatches the callback when the profile has finished loading.
    /// </summary>
    private void DispatchProfileLoaded(UserProfile p_profile)
    {
        if (p_profile != null)
        {
            Debug.Log("[GooglePlayPersistenceProvider] User profile successfully loaded, dispatching.");
        }
        else
        {
            Debug.Log("[GooglePlayPersistenceProvider] Something went wrong while loading the user profile.");
        }

        // Every attached callback runs once with the same profile, and clearing the event
        // afterwards makes them one-shot, so the next Load starts with no leftover listeners.
        this.m_onProfileLoaded.SafeCall(p_profile);

        this.m_onProfileLoaded = null;
        // Resetting here leaves the provider ready for a new call on every finishing path.
        this.m_profileToMerge = null;
        this.m_currentState = ActivityState.Idle;
    }

    /// <summary>
    /// Called to save a profile to a commitable save file.
    /// </summary>
    private void SaveGame(ISavedGameMetadata p_game, byte[] p_saveData, TimeSpan p_totalPlaytime, string p_description)
    {
        Debug.LogFormat("[GooglePlayPersistenceProvider] Saving {0} ({1})", p_game, p_description);

        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        // The metadata update changes only the played time and the description.
        SavedGameMetadataUpdate metadataUpdate = new SavedGameMetadataUpdate.Builder().WithUpdatedPlayedTime(p_totalPlaytime).WithUpdatedDescription(p_description).Build();

        savedGameClient.CommitUpdate(p_game, metadataUpdate, p_saveData, this.OnSavedGameWritten);
    }

    /// <summary>
    /// Called after a write operation to a commitable save file.
    /// </summary>
    private void OnSavedGameWritten(SavedGameRequestStatus p_status, ISavedGameMetadata p_game)
    {
        if (p_status == SavedGameRequestStatus.Success)
        {
            Debug.Log("[GooglePlayPersistenceProvider] Game successfully saved.");
            // m_profileToSave is still set here, and after a conflict merge it is the merged
            // profile that was actually written.
            this.DispatchProfileSaved(this.m_profileToSave);
        }
        else
        {
            Debug.Log("[GooglePlayPersistenceProvider] Error trying to save game: " + p_status);
            this.DispatchProfileSaved(null);
        }
    }

    /// <summary>
    /// Dispatches the callback when the profile has finished writing.
    /// </summary>
    private void DispatchProfileSaved(UserProfile p_profile)
    {
        if (p_profile != null)
        {
            Debug.Log("[GooglePlayPersistenceProvider] User profile successfully saved, dispatching.");
        }
        else
        {
            Debug.Log("[GooglePlayPersistenceProvider] Something went wrong while saving the user profile.");
        }

        // During a merge write this callback is OnMergedProfileSaved, which finishes the pending
        // load before the fields below are cleared.
        this.m_onProfileStored.SafeCall(p_profile);

        this.m_onProfileStored = null;
        // Clearing the profile and merge copies keeps them out of the next save.
        this.m_profileToSave = null;
        this.m_profileToMerge = null;
        this.m_currentState = ActivityState.Idle;
    }
}
