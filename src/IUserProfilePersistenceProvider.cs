/*
 * Stores a UserProfile through callback-based load and save, a blocking load, and a reset.
 */
using System;

public interface IUserProfilePersistenceProvider
{ 
	void Load(Action<UserProfile> p_profileLoadedCallback);
	void Save(UserProfile p_profile, Action<UserProfile> p_profileStoredCallback);
	void ResetData();

	UserProfile LoadSynchronous();
}
