/// <summary>
/// Holds the game's single in-memory user profile and routes settings, progress, congratulation and
/// telemetry changes through it. Load asks UserProfilePersistenceManager for the stored profile.
/// OnProfileLoaded then installs that profile, picks the game language and applies any social-login
/// choice recorded earlier by SetShouldDoSocialLogin. The setters change UserProfile in place and
/// call Save, which only replaces the held reference; CommitProfile is the path that hands the
/// profile to the provider to be written. Most members dereference UserProfile directly, so a
/// non-null profile must have been loaded before they are called.
/// </summary>
public class UserProfilePersistence
{
	private UserProfilePersistenceManager m_provider;

	/// <summary>
	/// Social-login choice made before or between loads; null means nothing is pending.
	/// OnProfileLoaded applies it and clears it only when it differs from the loaded value, so a
	/// matching value stays set.
	/// </summary>
	private bool? m_shouldDoSocialLogin;

	/// <summary>
	/// Receives the new token count from SetNumberOfTokens and NotifyNumberOfTokensRefresh, both of
	/// which invoke it through SafeCall.
	/// </summary>
	public System.Action<int> OnNumberOfTokensChange;

	/// <summary>
	/// Set by AddPlayerCarModelToUserProfile and handed out once by the LastCarUnlockedId getter.
	/// </summary>
	private string m_lastCarUnlockedId;

	/// <summary>
	/// Created lazily by Instance; with a private constructor, that getter is the only way to
	/// obtain an object of this class.
	/// </summary>
	private static UserProfilePersistence m_instance;

	private UserProfile m_profile;

	private UserProfilePersistence()
	{
		this.m_provider = new UserProfilePersistenceManager();
	}

	public string LastCarUnlockedId
	{
		get
		{
			// Reading the property consumes the value: the stored id is returned and cleared, so a
			// second read returns null until another car is unlocked.
			string lastCarUnlockedId = this.m_lastCarUnlockedId;
			this.m_lastCarUnlockedId = null;
			return lastCarUnlockedId;
		}
		set
		{
			this.m_lastCarUnlockedId = value;
		}
	}

	public static UserProfilePersistence Instance
	{
		get
		{
			// The first access creates the instance, and later accesses return that same object.
			if (UserProfilePersistence.m_instance == null)
			{
				UserProfilePersistence.m_instance = new UserProfilePersistence();
			}
			return UserProfilePersistence.m_instance;
		}
	}

	public UserProfile UserProfile
	{
		get
		{
			return this.m_profile;
		}
	}

	public void Load(System.Action<UserProfile> p_profileLoadedCallback = null)
	{
		// The delegates are combined so that OnProfileLoaded runs before the caller's callback,
		// which therefore sees m_profile and the language already set; adding a null callback
		// leaves only OnProfileLoaded.
		System.Action<UserProfile> action = new System.Action<UserProfile>(this.OnProfileLoaded);
		action += p_profileLoadedCallback;
		this.m_provider.LoadProfile(action);
	}

	private void OnProfileLoaded(UserProfile p_profile)
	{
		// A null result only logs, and any previously loaded profile is kept.
		if (p_profile != null)
		{
			UnityEngine.Debug.Log("[UserProfilePersistence] Profile loaded.");
			this.m_profile = p_profile;
			this.SetupGameLanguage();
			// For example, SetShouldDoSocialLogin(true) is called and the stored profile says
			// false: the profile flag becomes true, is written through CommitProfile, and the
			// pending value is cleared.
			if (this.m_shouldDoSocialLogin != null && this.m_profile.ShouldDoSocialLogin != this.m_shouldDoSocialLogin.Value)
			{
				this.m_profile.ShouldDoSocialLogin = this.m_shouldDoSocialLogin.Value;
				this.CommitProfile();
				this.m_shouldDoSocialLogin = null;
			}
		}
		else
		{
			UnityEngine.Debug.Log("[UserProfilePersistence] Error loading profile.");
		}
	}

	public void Save(UserProfile p_profile)
	{
		// Only swaps the held reference. Callers that changed UserProfile in place pass that same
		// object back, so nothing reaches the provider until CommitProfile runs.
		this.m_profile = p_profile;
	}

	public void SaveCurrent()
	{
	}

	public void CommitProfile()
	{
		// OnProfileSaved treats a non-null profile passed back by the provider as success.
		this.m_provider.SaveProfile(this.UserProfile, new System.Action<UserProfile>(this.OnProfileSaved));
	}

	private void OnProfileSaved(UserProfile p_profile)
	{
		if (p_profile != null)
		{
			UnityEngine.Debug.Log("[UserProfilePersistence] Profile successfully saved.");
		}
		else
		{
			UnityEngine.Debug.Log("[UserProfilePersistence] Error saving profile.");
		}
	}

	public void ResetData()
	{
		// Runs in this order: clear StaticData.CarId, reset the provider's stored data, rebuild
		// the profile from the old one through UserProfile.CreateNewAndCopyTelemetryData, then
		// refresh PlayerItemContainer against the new profile.
		StaticData.CarId = string.Empty;
		this.m_provider.ResetData();
		this.m_profile = global::UserProfile.CreateNewAndCopyTelemetryData(this.m_profile);
		com.branevia.platform.PlayerItemContainer.Instance.UpdateContainer();
	}

	private void SetupGameLanguage()
	{
		// Only a profile whose SystemLanguageSet is false adopts the device language, so a choice
		// the player made later survives future loads; either way, the selected language is then
		// passed to TextLocalization.
		if (!this.m_profile.SystemLanguageSet)
		{
			this.m_profile.SelectedLanguage = UserProfilePersistence.GetSystemLanguageAsGameLanguage();
			this.m_profile.SystemLanguageSet = true;
			this.SaveCurrent();
		}
		TextLocalization.SelectLanguage(this.m_profile.SelectedLanguage);
	}

	private static string GetSystemLanguageAsGameLanguage()
	{
		// Maps the Unity system language to a game language code. Chinese and ChineseSimplified
		// share one code, and any unlisted language falls back to "en".
		switch (UnityEngine.Application.systemLanguage)
		{
		case UnityEngine.SystemLanguage.English:
			return "en";
		case UnityEngine.SystemLanguage.French:
			return "fr";
		case UnityEngine.SystemLanguage.German:
			return "de";
		case UnityEngine.SystemLanguage.Italian:
			return "it";
		case UnityEngine.SystemLanguage.Portuguese:
			return "pt";
		case UnityEngine.SystemLanguage.Spanish:
			return "es";
		case UnityEngine.SystemLanguage.ChineseSimplified:
		case UnityEngine.SystemLanguage.Chinese:
			return "cs";
		case UnityEngine.SystemLanguage.ChineseTraditional:
			return "tw";
		case UnityEngine.SystemLanguage.Japanese:
			return "jp";
		default:
			return "en";
		}
	}

	public void AddPlayerRaceToUserProfile(com.branevia.retroracers.model.item.player.race.PlayerRace p_item, bool p_save = true)
	{
		this.UserProfile.Races.Add(p_item);
		// When p_save is false only the list grows, which lets a caller batch several additions
		// and do the Save and container refresh afterwards.
		if (p_save)
		{
			this.Save(this.UserProfile);
			com.branevia.platform.PlayerItemContainer.Instance.UpdateContainer();
		}
	}

	public void AddPlayerCupToUserProfile(com.branevia.retroracers.model.item.player.cup.PlayerCup p_item, bool p_save = true)
	{
		this.UserProfile.Cups.Add(p_item);
		// Also records this cup as the last unlocked one and clears HasSeenUnlockAnimation, so the
		// unlock animation is due again until SetSeenUnlockAnimation sets the flag back.
		this.UserProfile.LastUnlockedCup = p_item.BaseGameItemId;
		this.UserProfile.HasSeenUnlockAnimation = false;
		if (p_save)
		{
			this.Save(this.UserProfile);
			com.branevia.platform.PlayerItemContainer.Instance.UpdateContainer();
		}
	}

	public void AddPlayerCityToUserProfile(com.branevia.retroracers.model.item.player.city.PlayerCity p_item, bool p_save = true)
	{
		this.UserProfile.Cities.Add(p_item);
		if (p_save)
		{
			this.Save(this.UserProfile);
			com.branevia.platform.PlayerItemContainer.Instance.UpdateContainer();
		}
	}

	public void AddPlayerCarModelToUserProfile(PlayerCarModel p_item, bool p_save = true)
	{
		this.UserProfile.Cars.Add(p_item);
		// The "explorer" car never becomes LastCarUnlockedId; any other car overwrites a previous
		// id that has not been read yet.
		if (!p_item.BaseGameItemId.Equals("explorer"))
		{
			this.LastCarUnlockedId = p_item.BaseGameItemId;
		}
		if (p_save)
		{
			this.Save(this.UserProfile);
			com.branevia.platform.PlayerItemContainer.Instance.UpdateContainer();
		}
	}

	internal void AddPlayerUpgradeToUserProfile(com.branevia.retroracers.model.item.player.upgrade.PlayerUpgrade playerUpgrade, bool p_save = true)
	{
		this.UserProfile.Upgrades.Add(playerUpgrade);
		// HasPendingUpgrade is cleared even when p_save is false.
		this.UserProfile.HasPendingUpgrade = false;
		if (p_save)
		{
			this.Save(this.UserProfile);
			com.branevia.platform.PlayerItemContainer.Instance.UpdateContainer();
		}
	}

	public void RemoveCupFromUserProfile(com.branevia.retroracers.model.item.player.cup.PlayerCup p_cup)
	{
		this.UserProfile.Cups.Remove(p_cup);
		this.Save(this.UserProfile);
		com.branevia.platform.PlayerItemContainer.Instance.UpdateContainer();
	}

	public com.branevia.retroracers.model.item.player.cup.PlayerCup GetPlayerCup(string p_cupId)
	{
		// Returns null when no owned cup has that base item id.
		return this.UserProfile.Cups.Find((com.branevia.retroracers.model.item.player.cup.PlayerCup a) => a.BaseGameItemId == p_cupId);
	}

	public void SetHasPlayedTutorial(bool p_value)
	{
		this.UserProfile.HasPlayedTutorial = p_value;
		this.Save(this.UserProfile);
	}

	public void ChangeFavoriteSpeedUnity(SpeedConverterUtils.SpeedUnity p_unity)
	{
		this.UserProfile.FavoriteSpeedUnity = p_unity;
		this.Save(this.UserProfile);
	}

	public EInputType GetInputType()
	{
		return this.UserProfile.InputType;
	}

	public void SetInputType(EInputType p_type)
	{
		if (this.UserProfile.InputType != p_type)
		{
			this.UserProfile.InputType = p_type;
			this.Save(this.UserProfile);
		}
	}

	public void SetLoggedToFacebook(bool p_value)
	{
		// The early return skips Save when nothing changes. Logging in also turns
		// FacebookAutoLogin on, while logging out leaves it as it was.
		if (this.UserProfile.IsLoggedToFacebook == p_value)
		{
			return;
		}
		this.UserProfile.IsLoggedToFacebook = p_value;
		if (p_value)
		{
			this.UserProfile.FacebookAutoLogin = true;
		}
		this.Save(this.UserProfile);
	}

	public void SetFacebookAutoLogin(bool p_value)
	{
		if (this.UserProfile.FacebookAutoLogin == p_value)
		{
			return;
		}
		this.UserProfile.FacebookAutoLogin = p_value;
		this.Save(this.UserProfile);
	}

	public void SetMusic(bool p_value)
	{
		// Same guard pattern as the other toggles: Save is skipped when the value already matches.
		if (this.UserProfile.MusicOn == p_value)
		{
			return;
		}
		this.UserProfile.MusicOn = p_value;
		this.Save(this.UserProfile);
	}

	public void SetSFX(bool p_value)
	{
		if (this.UserProfile.SFXOn == p_value)
		{
			return;
		}
		this.UserProfile.SFXOn = p_value;
		this.Save(this.UserProfile);
	}

	public void SetSpeech(bool p_value)
	{
		if (this.UserProfile.SpeechOn == p_value)
		{
			return;
		}
		this.UserProfile.SpeechOn = p_value;
		this.Save(this.UserProfile);
	}

	public void SetSelectedLanguage(string p_language)
	{
		// Unlike most setters, this saves even when the value is unchanged, and it does not call
		// TextLocalization itself.
		this.UserProfile.SelectedLanguage = p_language;
		this.Save(this.UserProfile);
	}

	public void SetClassicTuneOn(bool p_value)
	{
		if (this.UserProfile.ClassicTuneOn == p_value)
		{
			return;
		}
		this.UserProfile.ClassicTuneOn = p_value;
		this.Save(this.UserProfile);
	}

	public void SetPixelCameraEnabled(bool p_enabled)
	{
		if (this.UserProfile.PixelCameraOn != p_enabled)
		{
			this.UserProfile.PixelCameraOn = p_enabled;
			this.Save(this.UserProfile);
		}
	}

	public void SetClassicTuneUnlocked(bool p_unlocked)
	{
		// Telemetry fires only on a false-to-true change, so calling this with true again reports
		// completion just once; the final car and pixel camera unlocks follow the same rule with
		// their own completion types.
		if (this.UserProfile.ClassicTuneUnlockable.Unlocked != p_unlocked)
		{
			this.UserProfile.ClassicTuneUnlockable.Unlocked = p_unlocked;
			this.Save(this.UserProfile);
			if (p_unlocked)
			{
				TelemetryManager.DispatchGameCompleted(Branevia.HorizonChase.Telemetry.Helper.TelemetryCompletionType.Completed);
			}
		}
	}

	public void SetSeenClassicTuneUnlockAnimation(bool p_seen)
	{
		if (this.UserProfile.ClassicTuneUnlockable.SeenUnlock != p_seen)
		{
			this.UserProfile.ClassicTuneUnlockable.SeenUnlock = p_seen;
			this.Save(this.UserProfile);
		}
	}

	public void SetFinalCarUnlocked(bool p_unlocked)
	{
		if (this.UserProfile.FinalCarUnlockable.Unlocked != p_unlocked)
		{
			this.UserProfile.FinalCarUnlockable.Unlocked = p_unlocked;
			this.Save(this.UserProfile);
			if (p_unlocked)
			{
				TelemetryManager.DispatchGameCompleted(Branevia.HorizonChase.Telemetry.Helper.TelemetryCompletionType.CompletedGold);
			}
		}
	}

	public void SetSeenFinalCarUnlockAnimation(bool p_seen)
	{
		if (this.UserProfile.FinalCarUnlockable.SeenUnlock != p_seen)
		{
			this.UserProfile.FinalCarUnlockable.SeenUnlock = p_seen;
			this.Save(this.UserProfile);
		}
	}

	public void SetPixelCameraUnlocked(bool p_unlocked)
	{
		if (this.UserProfile.PixelCameraUnlockable.Unlocked != p_unlocked)
		{
			this.UserProfile.PixelCameraUnlockable.Unlocked = p_unlocked;
			this.Save(this.UserProfile);
			if (p_unlocked)
			{
				TelemetryManager.DispatchGameCompleted(Branevia.HorizonChase.Telemetry.Helper.TelemetryCompletionType.CompletedPro);
			}
		}
	}

	public void SetSeenPixelCameraUnlockAnimation(bool p_seen)
	{
		if (this.UserProfile.PixelCameraUnlockable.SeenUnlock != p_seen)
		{
			this.UserProfile.PixelCameraUnlockable.SeenUnlock = p_seen;
			this.Save(this.UserProfile);
		}
	}

	public void SetHasFinishedFirstRace(bool p_value)
	{
		if (this.UserProfile.HasFinishedFirstRace != p_value)
		{
			this.UserProfile.HasFinishedFirstRace = p_value;
			this.Save(this.UserProfile);
		}
	}

	internal void SetNumberOfTokens(int p_numberOfTokens, bool p_notify = true)
	{
		// This setter always saves. With p_notify false the count changes silently, and
		// NotifyNumberOfTokensRefresh can announce the stored count later.
		this.UserProfile.NumberOfTokens = p_numberOfTokens;
		this.Save(this.m_profile);
		if (p_notify)
		{
			this.OnNumberOfTokensChange.SafeCall(p_numberOfTokens);
		}
	}

	internal void NotifyNumberOfTokensRefresh()
	{
		this.OnNumberOfTokensChange.SafeCall(this.UserProfile.NumberOfTokens);
	}

	internal void SetSeenUnlockAnimation()
	{
		this.UserProfile.HasSeenUnlockAnimation = true;
		this.Save(this.m_profile);
	}

	internal void SetPendingUpgrade(bool p_value, bool p_save = true)
	{
		this.UserProfile.HasPendingUpgrade = p_value;
		if (p_save)
		{
			this.Save(this.m_profile);
		}
	}

	public void UpdateCongratulations(string p_cupId)
	{
		// Unknown cup ids return early. The three tiers are checked in order: finished, completed
		// and pro-completed, and a single call can pass several of them.
		com.branevia.retroracers.model.item.game.cup.Cup cup = GameItemContainer.Instance.GetGameItem<com.branevia.retroracers.model.item.game.cup.Cup>(p_cupId);
		if (cup == null)
		{
			return;
		}
		if (PlayerItemUtils.HasFinishedCup(cup))
		{
			// On the first call for a finished cup, CongratsFinished lacks the id, so the
			// achievement, the pending congratulation and Completed telemetry all fire before the
			// id is added; later calls skip all three.
			if (!this.HasFinishedCupCongrats(p_cupId))
			{
				SocialManager.Instance.ReportCupCompletedAchievement(p_cupId);
				this.AddPendingCongrats(p_cupId);
				// Telemetry needs the player's cup item, looked up by the game cup's ItemId; if
				// that item is missing, the report is skipped but the tier is still marked.
				com.branevia.retroracers.model.item.player.cup.PlayerCup playerCup = com.branevia.platform.PlayerItemContainer.Instance.GetPlayerItemByTypeId<com.branevia.retroracers.model.item.player.cup.PlayerCup>(cup.ItemId);
				if (playerCup != null)
				{
					TelemetryManager.DispatchCupCompleted(Branevia.HorizonChase.Telemetry.Helper.TelemetryCompletionType.Completed, playerCup.BaseGameItemId, playerCup.TimesRaced, (int)playerCup.TotalCupRaceTime);
				}
			}
			this.AddFinishedCupCongrats(p_cupId);
		}
		// The golden tier sends CompletedGold telemetry and marks CongratsGolden, but reports no
		// achievement and queues no congratulation.
		if (PlayerItemUtils.HasCompletedCup(cup) && !this.HasGoldenCupCongrats(p_cupId))
		{
			com.branevia.retroracers.model.item.player.cup.PlayerCup playerCup = com.branevia.platform.PlayerItemContainer.Instance.GetPlayerItemByTypeId<com.branevia.retroracers.model.item.player.cup.PlayerCup>(cup.ItemId);
			if (playerCup != null)
			{
				TelemetryManager.DispatchCupCompleted(Branevia.HorizonChase.Telemetry.Helper.TelemetryCompletionType.CompletedGold, playerCup.BaseGameItemId, playerCup.TimesRaced, (int)playerCup.TotalCupRaceTime);
			}
			this.AddGoldenCupCongrats(p_cupId);
		}
		// A cup reaching pro may also pass the earlier checks in the same call; AddPendingCongrats
		// keeps CongratsPending free of a second copy of the id.
		if (PlayerItemUtils.HasCompletedCupPro(cup))
		{
			if (!this.HasCompletedCupCongrats(p_cupId))
			{
				SocialManager.Instance.ReportCup100Achievement(p_cupId);
				this.AddPendingCongrats(p_cupId);
				com.branevia.retroracers.model.item.player.cup.PlayerCup playerCup = com.branevia.platform.PlayerItemContainer.Instance.GetPlayerItemByTypeId<com.branevia.retroracers.model.item.player.cup.PlayerCup>(cup.ItemId);
				if (playerCup != null)
				{
					TelemetryManager.DispatchCupCompleted(Branevia.HorizonChase.Telemetry.Helper.TelemetryCompletionType.CompletedPro, playerCup.BaseGameItemId, playerCup.TimesRaced, (int)playerCup.TotalCupRaceTime);
				}
			}
			this.AddCompletedCupCongrats(p_cupId);
		}
	}

	private void AddPendingCongrats(string p_cup)
	{
		// Like the other Add*Congrats helpers, this skips ids already present and saves only when
		// it actually adds one.
		if (!this.HasPendingCongrats(p_cup))
		{
			this.UserProfile.CongratsPending.Add(p_cup);
			this.Save(this.m_profile);
		}
	}

	private void AddFinishedCupCongrats(string p_cup)
	{
		if (!this.HasFinishedCupCongrats(p_cup))
		{
			this.UserProfile.CongratsFinished.Add(p_cup);
			this.Save(this.m_profile);
		}
	}

	private void AddGoldenCupCongrats(string p_cup)
	{
		if (!this.HasGoldenCupCongrats(p_cup))
		{
			this.UserProfile.CongratsGolden.Add(p_cup);
			this.Save(this.m_profile);
		}
	}

	private void AddCompletedCupCongrats(string p_cup)
	{
		if (!this.HasCompletedCupCongrats(p_cup))
		{
			this.UserProfile.CongratsCompleted.Add(p_cup);
			this.Save(this.m_profile);
		}
	}

	private bool HasPendingCongrats(string p_cup)
	{
		return this.UserProfile.CongratsPending.Contains(p_cup);
	}

	private bool HasFinishedCupCongrats(string p_cup)
	{
		return this.UserProfile.CongratsFinished.Contains(p_cup);
	}

	private bool HasGoldenCupCongrats(string p_cup)
	{
		return this.UserProfile.CongratsGolden.Contains(p_cup);
	}

	private bool HasCompletedCupCongrats(string p_cup)
	{
		return this.UserProfile.CongratsCompleted.Contains(p_cup);
	}

	public bool ShouldLoadCongratsScene()
	{
		return this.UserProfile.CongratsPending.Count > 0;
	}

	public string GetPendingCongrats()
	{
		// Returns the first pending cup id, or an empty string when none remain; SetCongratsGiven
		// removes that id so the next call yields the following one.
		if (this.UserProfile.CongratsPending.Count > 0)
		{
			return this.UserProfile.CongratsPending[0];
		}
		return string.Empty;
	}

	public void SetCongratsGiven(string p_cup)
	{
		this.UserProfile.CongratsPending.Remove(p_cup);
		this.Save(this.UserProfile);
	}

	public bool HasSeenTutorialStep(TutorialSteps p_tutorial)
	{
		// Tutorial is a flag set. Passing combined flags returns true if any one of them is set,
		// not only when all of them are.
		return (this.UserProfile.Tutorial & p_tutorial) != 0;
	}

	public void SetSeenTutorialStep(TutorialSteps p_tutorial)
	{
		// Steps are only ever added here; nothing in this class clears a seen step.
		this.UserProfile.Tutorial |= p_tutorial;
		this.Save(this.UserProfile);
	}

	public bool ShouldLoadGameOverScene()
	{
		// Each unlockable counts when it is unlocked but its unlock has not been marked seen; the
		// matching SetSeen...UnlockAnimation method turns it back off.
		bool classicTuneUnseen = this.UserProfile.ClassicTuneUnlockable.Unlocked && !this.UserProfile.ClassicTuneUnlockable.SeenUnlock;
		bool finalCarUnseen = this.UserProfile.FinalCarUnlockable.Unlocked && !this.UserProfile.FinalCarUnlockable.SeenUnlock;
		bool pixelCameraUnseen = this.UserProfile.PixelCameraUnlockable.Unlocked && !this.UserProfile.PixelCameraUnlockable.SeenUnlock;
		return classicTuneUnseen || finalCarUnseen || pixelCameraUnseen;
	}

	public bool HasShownCreditsBeforeGameOver()
	{
		return this.UserProfile.ShownCreditsBeforeGameOver;
	}

	public void SetShownCreditsBeforeGameOver(bool p_shown)
	{
		if (this.UserProfile.ShownCreditsBeforeGameOver != p_shown)
		{
			this.UserProfile.ShownCreditsBeforeGameOver = p_shown;
			this.Save(this.UserProfile);
		}
	}

	public void SetLastPlayedCup(com.branevia.retroracers.model.item.game.cup.Cup p_cup)
	{
		// A null cup is ignored rather than clearing LastPlayedCup.
		if (p_cup != null)
		{
			this.SetLastPlayedCup(p_cup.ItemId);
		}
	}

	public void SetLastPlayedCup(string p_cup)
	{
		// The comparison ignores case, so a change in casing alone does not save; a null stored
		// value is always replaced.
		if (this.UserProfile.LastPlayedCup != null && this.UserProfile.LastPlayedCup.Equals(p_cup, System.StringComparison.InvariantCultureIgnoreCase))
		{
			return;
		}
		this.UserProfile.LastPlayedCup = p_cup;
		this.Save(this.UserProfile);
	}

	public void SetSessionStarted(long p_ticks)
	{
		// Starting a session resets the per-session race count to zero and marks the session
		// running; SetSessionStopped only records its ticks and leaves SessionRunning unchanged.
		this.UserProfile.TelemetryData.SessionStartedTicks = p_ticks;
		this.UserProfile.TelemetryData.SessionRunning = true;
		this.UserProfile.TelemetryData.SessionRaceCount = 0;
		this.Save(this.UserProfile);
	}

	public void SetSessionStopped(long p_ticks)
	{
		this.UserProfile.TelemetryData.SessionStoppedTicks = p_ticks;
		this.Save(this.UserProfile);
	}

	public void SetSessionRunning(bool p_running)
	{
		if (this.UserProfile.TelemetryData.SessionRunning != p_running)
		{
			this.UserProfile.TelemetryData.SessionRunning = p_running;
			this.Save(this.UserProfile);
		}
	}

	public bool GetSessionRunning()
	{
		return this.UserProfile.TelemetryData.SessionRunning;
	}

	public long GetSessionStarted()
	{
		return this.UserProfile.TelemetryData.SessionStartedTicks;
	}

	public long GetSessionStopped()
	{
		return this.UserProfile.TelemetryData.SessionStoppedTicks;
	}

	public int GetSessionRaceCount()
	{
		return this.UserProfile.TelemetryData.SessionRaceCount;
	}

	public void RegisterRaceStarted()
	{
		com.branevia.retroracers.model.item.game.race.Race race;
		// GetValidRace filters out a missing StaticData.Race and tutorial races, so neither is
		// counted.
		if (this.GetValidRace(out race))
		{
			com.branevia.retroracers.model.item.player.race.PlayerRace playerRace = com.branevia.platform.PlayerItemContainer.Instance.GetPlayerItemByTypeId<com.branevia.retroracers.model.item.player.race.PlayerRace>(race.ItemId);
			// The race count and both totals rise only when the player owns this race item; the
			// cup count below rises independently whenever the cup item exists.
			if (playerRace != null)
			{
				playerRace.TimesRaced++;
				this.UserProfile.TotalRaceCount++;
				this.UserProfile.TelemetryData.SessionRaceCount++;
			}
			com.branevia.retroracers.model.item.player.cup.PlayerCup playerCup = com.branevia.platform.PlayerItemContainer.Instance.GetPlayerItemByTypeId<com.branevia.retroracers.model.item.player.cup.PlayerCup>(race.CupId);
			if (playerCup != null)
			{
				playerCup.TimesRaced++;
			}
			this.SaveCurrent();
		}
	}

	public void RegisterRaceFinishedTime(float p_raceTime, bool p_saveProfile = true)
	{
		com.branevia.retroracers.model.item.game.race.Race race;
		if (this.GetValidRace(out race))
		{
			// The profile total always grows, while the cup total grows only when the player owns
			// the race's cup; for example, 75.5 seconds adds 75.5 to each.
			this.UserProfile.TotalRaceTime += p_raceTime;
			com.branevia.retroracers.model.item.player.cup.PlayerCup playerCup = com.branevia.platform.PlayerItemContainer.Instance.GetPlayerItemByTypeId<com.branevia.retroracers.model.item.player.cup.PlayerCup>(race.CupId);
			if (playerCup != null)
			{
				playerCup.TotalCupRaceTime += p_raceTime;
			}
			if (p_saveProfile)
			{
				this.SaveCurrent();
			}
		}
	}

	private bool GetValidRace(out com.branevia.retroracers.model.item.game.race.Race p_race)
	{
		p_race = StaticData.Race;
		if (p_race == null)
		{
			return false;
		}
		// The check is an ordinary substring test on ItemId, and the out value is reset to null so
		// a rejected race is never handed back.
		if (p_race.ItemId.Contains("tutorial"))
		{
			p_race = null;
			return false;
		}
		return true;
	}

	public void SetLastChosenCar(string p_carId)
	{
		// A null stored car, or one that differs ignoring case, is replaced and saved; a match in
		// any casing leaves the profile untouched.
		if (this.UserProfile.LastChosenCar == null || !this.UserProfile.LastChosenCar.Equals(p_carId, System.StringComparison.InvariantCultureIgnoreCase))
		{
			this.UserProfile.LastChosenCar = p_carId;
			this.Save(this.UserProfile);
		}
	}

	public void SetUnlockedFullGame(bool p_unlocked)
	{
		if (this.UserProfile.UnlockedFullGame != p_unlocked)
		{
			this.UserProfile.UnlockedFullGame = p_unlocked;
			this.Save(this.UserProfile);
		}
	}

	public void SetShouldDoSocialLogin(bool p_shouldLogin)
	{
		// Only stored here; it reaches the profile the next time OnProfileLoaded runs, not the
		// profile currently held.
		this.m_shouldDoSocialLogin = p_shouldLogin;
	}

	public string GetLastChosenCar()
	{
		return this.UserProfile.LastChosenCar;
	}
}
