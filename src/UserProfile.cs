/*
 * Stores, copies, encodes and reconciles the player's save state. Serialize writes the whole
 * object graph with BinaryFormatter. Deserialize reads it back through a binder that accepts only
 * the listed types. Merge builds a fresh profile from a local and a remote one: it takes maxima
 * for counters, unions for lists, logical OR for most flags and the local side for preferences. It
 * then raises the revision number by one.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using com.branevia.retroracers.model.item.player.city;
using com.branevia.retroracers.model.item.player.cup;
using com.branevia.retroracers.model.item.player.race;
using com.branevia.retroracers.model.item.player.upgrade;
using UnityEngine;

// The userprofile holds the player's progress and settings (unlocked cities, races, cups, upgrades,
// cars, congratulations, options etc.).

[Serializable]
public class UserProfile {
	/// <summary>
	/// Version and revision counters. Merge takes the larger of each and then adds one to the
	/// revision.
	/// </summary>
	public int UserProfileVersion;
	public int RevisionNumber;
	public int LastSyncRevisionNumber;

	public int NumberOfTokens;
	public int TotalRaceCount;
	public float TotalRaceTime;

	public TutorialSteps Tutorial = TutorialSteps.None;

	public List<PlayerCity> Cities;
	public List<PlayerRace> Races;
	public List<PlayerCup> Cups;
	public List<PlayerUpgrade> Upgrades;
	public List<PlayerCarModel> Cars;

	/// <summary>
	/// These initializers are overwritten by both constructors. When BinaryFormatter deserializes,
	/// it fills the fields from the stored data instead.
	/// </summary>
	public List<string> CongratsFinished = new List<string>();
	public List<string> CongratsGolden = new List<string>();
	public List<string> CongratsCompleted;
	public List<string> CongratsPending;

	public SpeedConverterUtils.SpeedUnity 	FavoriteSpeedUnity;
	public EInputType InputType;
	public string   LastChosenCar = string.Empty;
	public string SelectedLanguage = "en";

	public bool     SystemLanguageSet;

	public string   LastUnlockedCup;
	public string   LastPlayedCup;
	public bool     IsLoggedToFacebook;
	public bool     FacebookAutoLogin;
	public bool     ShouldDoSocialLogin = true;
	public bool		ShownCreditsBeforeGameOver;

	public bool HasSeenUnlockAnimation;
	public bool HasPendingUpgrade;
	public bool HasPlayedTutorial;

	public bool	HasFinishedFirstRace;
	public bool	MusicOn;
	public bool	SFXOn;
	public bool	SpeechOn;
	public bool	ClassicTuneOn;
	public bool	PixelCameraOn;

	public ProfileUnlockable ClassicTuneUnlockable;
	public ProfileUnlockable FinalCarUnlockable;
	public ProfileUnlockable PixelCameraUnlockable;

	public bool UnlockedFullGame;

	public ProfileTelemetryData TelemetryData = new ProfileTelemetryData();

	/// <summary>
	/// Defaults for a brand-new player: empty collections, sound on, miles per hour, and the first
	/// cup as both last unlocked and last played. Each list and unlockable gets its own new
	/// instance, so a fresh profile never hands null lists to MergeLists or the copy constructor.
	/// </summary>
	public UserProfile() {
		NumberOfTokens  = 0;
		TelemetryData   = new ProfileTelemetryData();
		Cups            = new List<PlayerCup>();
		Cities          = new List<PlayerCity>();
		Races           = new List<PlayerRace>();
		Cars            = new List<PlayerCarModel>();
		Upgrades        = new List<PlayerUpgrade>();
		CongratsFinished= new List<string>();
		CongratsGolden  = new List<string>();
		CongratsCompleted = new List<string>();
		CongratsPending = new List<string>();
		LastChosenCar 	= string.Empty;
		LastUnlockedCup = "01_california";
		LastPlayedCup   = "01_california";
		HasSeenUnlockAnimation = false;
		FavoriteSpeedUnity = SpeedConverterUtils.SpeedUnity.MilesPerHour;
		HasPendingUpgrade = false;
		MusicOn = true;
		SFXOn = true;
		SpeechOn = true;
		ClassicTuneOn = false;
		PixelCameraOn = false;
		ClassicTuneUnlockable = new ProfileUnlockable();
		FinalCarUnlockable = new ProfileUnlockable();
		PixelCameraUnlockable = new ProfileUnlockable();
		HasPlayedTutorial = false;
		Tutorial = TutorialSteps.None;
	}

	/// <summary>
	/// Copies field by field. Lists become new list objects holding the same elements, and the
	/// unlockables and telemetry go through their own copy constructors. Adding to or removing from
	/// the copy's lists therefore leaves p_other's lists unchanged. p_other and its lists must be
	/// non-null.
	/// </summary>
	public UserProfile(UserProfile p_other)
	{
		UserProfileVersion = p_other.UserProfileVersion;
		RevisionNumber = p_other.RevisionNumber;
		LastSyncRevisionNumber = p_other.LastSyncRevisionNumber;
		TotalRaceCount = p_other.TotalRaceCount;
		TotalRaceTime = p_other.TotalRaceTime;
		NumberOfTokens = p_other.NumberOfTokens;
		TelemetryData = new ProfileTelemetryData(p_other.TelemetryData);
		Cups = new List<PlayerCup>(p_other.Cups);
		Cities = new List<PlayerCity>(p_other.Cities);
		Races = new List<PlayerRace>(p_other.Races);
		Cars = new List<PlayerCarModel>(p_other.Cars);
		Upgrades = new List<PlayerUpgrade>(p_other.Upgrades);
		CongratsFinished = new List<string>(p_other.CongratsFinished);
		CongratsGolden = new List<string>(p_other.CongratsGolden);
		CongratsCompleted = new List<string>(p_other.CongratsCompleted);
		CongratsPending = new List<string>(p_other.CongratsPending);
		InputType = p_other.InputType;
		SelectedLanguage = p_other.SelectedLanguage;
		SystemLanguageSet = p_other.SystemLanguageSet;
		IsLoggedToFacebook = p_other.IsLoggedToFacebook;
		FacebookAutoLogin = p_other.FacebookAutoLogin;
		ShownCreditsBeforeGameOver = p_other.ShownCreditsBeforeGameOver;
		LastChosenCar 	= p_other.LastChosenCar;
		LastUnlockedCup = p_other.LastUnlockedCup;
		LastPlayedCup   = p_other.LastPlayedCup;
		HasSeenUnlockAnimation = p_other.HasSeenUnlockAnimation;
		FavoriteSpeedUnity = p_other.FavoriteSpeedUnity;
		HasPendingUpgrade = p_other.HasPendingUpgrade;
		MusicOn = p_other.MusicOn;
		SFXOn = p_other.SFXOn;
		SpeechOn = p_other.SpeechOn;
		ClassicTuneOn = p_other.ClassicTuneOn;
		PixelCameraOn = p_other.PixelCameraOn;
		ClassicTuneUnlockable = new ProfileUnlockable(p_other.ClassicTuneUnlockable);
		FinalCarUnlockable = new ProfileUnlockable(p_other.FinalCarUnlockable);
		PixelCameraUnlockable = new ProfileUnlockable(p_other.PixelCameraUnlockable);
		HasFinishedFirstRace = p_other.HasFinishedFirstRace;
		HasPlayedTutorial = p_other.HasPlayedTutorial;
		Tutorial = p_other.Tutorial;
		UnlockedFullGame = p_other.UnlockedFullGame;
		ShouldDoSocialLogin = p_other.ShouldDoSocialLogin;
    }

	/// <summary>
	/// Returns default progress but keeps the telemetry of p_profile. A null p_profile yields a
	/// plain new profile.
	/// </summary>
	public static UserProfile CreateNewAndCopyTelemetryData(UserProfile p_profile)
	{
		UserProfile newProfile = new UserProfile();
		if(p_profile != null)
		{
			newProfile.TelemetryData = new ProfileTelemetryData(p_profile.TelemetryData);
		}

		return newProfile;
	}

	/// <summary>
	/// BinaryFormatter writes the whole graph reachable from p_profile, so every type in it must be
	/// marked Serializable.
	/// </summary>
	public static byte[] Serialize(UserProfile p_profile)
	{
		byte[] encodedProfile;

		var bf = new BinaryFormatter ();
		using (var ms = new System.IO.MemoryStream ()) {
			bf.Serialize (ms, p_profile);
			encodedProfile = ms.ToArray ();
		}

		return encodedProfile;
	}

	// The types a serialized profile is made of; Deserialize builds these and no others.
	private static readonly Type[] SERIALIZED_TYPES = { typeof(UserProfile), typeof(TutorialSteps), typeof(SpeedConverterUtils.SpeedUnity),
		typeof(EInputType), typeof(ProfileUnlockable), typeof(ProfileTelemetryData), typeof(PlayerCity), typeof(PlayerRace), typeof(PlayerCup),
		typeof(PlayerUpgrade), typeof(PlayerCarModel), typeof(List<PlayerCity>), typeof(List<PlayerRace>), typeof(List<PlayerCup>),
		typeof(List<PlayerUpgrade>), typeof(List<PlayerCarModel>), typeof(List<string>) };

	/// <summary>
	/// Maps each type name in the stream to a Type and rejects any name that is not in
	/// SERIALIZED_TYPES before the formatter creates the object.
	/// </summary>
	private class ProfileBinder : SerializationBinder
	{
		public override Type BindToType(string p_assemblyName, string p_typeName)
		{
			// Type.GetType returns null for a name it cannot resolve. Null is not in the array, so
			// IndexOf gives -1 and the same exception is thrown.
			Type type = Type.GetType(p_typeName + ", " + p_assemblyName);
			if (Array.IndexOf(SERIALIZED_TYPES, type) < 0)
			{
				throw new SerializationException("Not a type of a profile: " + p_typeName);
			}
			return type;
		}
	}

	public static UserProfile Deserialize(byte[] p_data)
	{
		UserProfile decodedProfile = null;
		// An empty array yields null instead of a formatter error. A null array throws on the
		// Length read.
		if (p_data.Length == 0) return null;
		var bf = new BinaryFormatter ();
		bf.Binder = new ProfileBinder ();
		using (var ms = new System.IO.MemoryStream (p_data)) {
			// The cast throws InvalidCastException if the stream's root object is an allowed type
			// other than UserProfile, such as List<string>.
			decodedProfile = (UserProfile)bf.Deserialize (ms);
		}

		return decodedProfile;
	}

	/// <summary>
	/// Both profiles and all their lists must be non-null. Counters take the larger value, so
	/// progress from either side survives. For example, revisions 5 local and 7 remote give 7,
	/// which becomes 8 after the final increment.
	/// </summary>
	public static UserProfile Merge(UserProfile p_localProfile, UserProfile p_remoteProfile)
	{
		UserProfile resultProfile = new UserProfile();
		resultProfile.UserProfileVersion = Mathf.Max(p_localProfile.UserProfileVersion, p_remoteProfile.UserProfileVersion);
		resultProfile.RevisionNumber = Mathf.Max(p_localProfile.RevisionNumber, p_remoteProfile.RevisionNumber);
		resultProfile.LastSyncRevisionNumber = Mathf.Max(p_localProfile.LastSyncRevisionNumber, p_remoteProfile.LastSyncRevisionNumber);
		resultProfile.NumberOfTokens = Mathf.Max(p_localProfile.NumberOfTokens, p_remoteProfile.NumberOfTokens);
		resultProfile.TotalRaceCount = Mathf.Max(p_localProfile.TotalRaceCount, p_remoteProfile.TotalRaceCount);
		resultProfile.TotalRaceTime = Mathf.Max(p_localProfile.TotalRaceTime, p_remoteProfile.TotalRaceTime);
		// Telemetry is taken from the local profile alone, with no merge.
		resultProfile.TelemetryData = p_localProfile.TelemetryData;

		// The later tutorial step wins, compared by the enum's underlying value.
		resultProfile.Tutorial = p_localProfile.Tutorial > p_remoteProfile.Tutorial 
			? p_localProfile.Tutorial 
			: p_remoteProfile.Tutorial;

		// Each list becomes the union of both sides. MergeLists decides the order.
		resultProfile.Cities = MergeLists(p_localProfile.Cities, p_remoteProfile.Cities);
		resultProfile.Races = MergeLists(p_localProfile.Races, p_remoteProfile.Races);
		resultProfile.Cups = MergeLists(p_localProfile.Cups, p_remoteProfile.Cups);
		resultProfile.Upgrades = MergeLists(p_localProfile.Upgrades, p_remoteProfile.Upgrades);
		resultProfile.Cars = MergeLists(p_localProfile.Cars, p_remoteProfile.Cars);
		resultProfile.CongratsFinished = MergeLists(p_localProfile.CongratsFinished, p_remoteProfile.CongratsFinished);
		resultProfile.CongratsCompleted = MergeLists(p_localProfile.CongratsCompleted, p_remoteProfile.CongratsCompleted);
		resultProfile.CongratsPending = MergeLists (p_localProfile.CongratsPending, p_remoteProfile.CongratsPending);
		resultProfile.CongratsGolden = MergeLists (p_localProfile.CongratsGolden, p_remoteProfile.CongratsGolden);

		// Preferences and login state follow the local profile.
		resultProfile.FavoriteSpeedUnity = p_localProfile.FavoriteSpeedUnity;
		resultProfile.InputType = p_localProfile.InputType;
		resultProfile.LastChosenCar = p_localProfile.LastChosenCar;
		resultProfile.SelectedLanguage = p_localProfile.SelectedLanguage;

		resultProfile.LastUnlockedCup = p_localProfile.LastUnlockedCup;
		resultProfile.LastPlayedCup = p_localProfile.LastPlayedCup;
		resultProfile.IsLoggedToFacebook = p_localProfile.IsLoggedToFacebook;
		resultProfile.FacebookAutoLogin = p_localProfile.FacebookAutoLogin;
		resultProfile.ShouldDoSocialLogin = p_localProfile.ShouldDoSocialLogin;
		// These flags are true when either side is true. For the audio and camera toggles, a
		// setting turned off on one side but on on the other ends up on.
		resultProfile.ShownCreditsBeforeGameOver = p_localProfile.ShownCreditsBeforeGameOver || p_remoteProfile.ShownCreditsBeforeGameOver;
		resultProfile.SystemLanguageSet = p_localProfile.SystemLanguageSet || p_remoteProfile.SystemLanguageSet;
		resultProfile.HasSeenUnlockAnimation = p_localProfile.HasSeenUnlockAnimation || p_remoteProfile.HasSeenUnlockAnimation;

		resultProfile.HasFinishedFirstRace = p_localProfile.HasFinishedFirstRace || p_remoteProfile.HasFinishedFirstRace;
		resultProfile.HasPendingUpgrade = p_localProfile.HasPendingUpgrade || p_remoteProfile.HasPendingUpgrade;
		resultProfile.HasPlayedTutorial = p_localProfile.HasPlayedTutorial || p_remoteProfile.HasPlayedTutorial;
		resultProfile.MusicOn = p_localProfile.MusicOn || p_remoteProfile.MusicOn;
		resultProfile.SFXOn = p_localProfile.SFXOn || p_remoteProfile.SFXOn;
		resultProfile.SpeechOn = p_localProfile.SpeechOn || p_remoteProfile.SpeechOn;
		resultProfile.ClassicTuneOn = p_localProfile.ClassicTuneOn || p_remoteProfile.ClassicTuneOn;
		resultProfile.PixelCameraOn = p_localProfile.PixelCameraOn || p_remoteProfile.PixelCameraOn;

		resultProfile.ClassicTuneUnlockable = ProfileUnlockable.Merge (p_localProfile.ClassicTuneUnlockable, p_remoteProfile.ClassicTuneUnlockable);
		resultProfile.PixelCameraUnlockable = ProfileUnlockable.Merge (p_localProfile.PixelCameraUnlockable, p_remoteProfile.PixelCameraUnlockable);
		resultProfile.FinalCarUnlockable = ProfileUnlockable.Merge (p_localProfile.FinalCarUnlockable, p_remoteProfile.FinalCarUnlockable);

		resultProfile.UnlockedFullGame = p_localProfile.UnlockedFullGame || p_remoteProfile.UnlockedFullGame;

		// The merged result counts as a new revision above both inputs.
		++resultProfile.RevisionNumber;

		return resultProfile;
	}

	/// <summary>
	/// Copies the longer list, then appends each element of the shorter one that Contains does not
	/// find, comparing with the element's Equals. With equal counts p_listB counts as the longer
	/// one. Example: A = [x, y] and B = [y, z, w] give [y, z, w, x]. Duplicates already inside the
	/// longer list are kept, and each lookup scans the merged list linearly.
	/// </summary>
	private static List<T> MergeLists<T>(List<T> p_listA, List<T> p_listB) {
        // note: this assumes that all elements will be unique, which should be the case for
        //       cars, cups, races, upgrades, and congrats.
        List<T> biggerList = (p_listA.Count > p_listB.Count) ? p_listA : p_listB;
        List<T> smallerList = (p_listA.Count > p_listB.Count) ? p_listB : p_listA;
        List<T> mergedList = new List<T>(biggerList);
        for (int i = 0; i < smallerList.Count; ++i) {
            if (!mergedList.Contains(smallerList[i])) {
                mergedList.Add(smallerList[i]);
            }
        }

        return mergedList;
	}
}
