/*
 * Stand-in for the Google Play Games saved-game API (GooglePlayGames.BasicApi.SavedGame). Saved
 * games are kept as files on this machine, one folder per save under
 * <persistentDataPath>/GooglePlayGames/<player id>/, holding the data and its description and
 * played time. Open (creating if asked), read, commit and delete do that work; answers come on the
 * next frame, as the service's do. With one device there are never conflicting copies, so the
 * conflict callback is never called. The select UI picks the most recently saved game.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using PluginSupport;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SavedGameRequestStatus
	{
		Success,
		AuthenticationError,
		/// <summary>
		/// The plug-in's enum also has timeout and internal error statuses, which this stub never
		/// gives.
		/// </summary>
		BadInputError
	}

	public enum SelectUIStatus
	{
		SavedGameSelected,
		UserClosedUI,
		AuthenticationError
	}

	public interface ISavedGameMetadata
	{
		/// <summary>
		/// The plug-in's interface also exposes the description, played time, last-modified time,
		/// open state and cover image; here only the filename is, and the rest sit on
		/// LocalSavedGameMetadata.
		/// </summary>
		string Filename { get; }
	}

	public interface IConflictResolver
	{
		void ChooseMetadata(ISavedGameMetadata p_chosenMetadata);
	}

	public delegate void ConflictCallback(IConflictResolver p_resolver, ISavedGameMetadata p_original, byte[] p_originalData,
		ISavedGameMetadata p_unmerged, byte[] p_unmergedData);

	public interface ISavedGameClient
	{
		void ShowSelectSavedGameUI(string p_prompt, uint p_maxDisplayedSavedGames, bool p_showCreateSaveUI, bool p_showDeleteSaveUI,
			Action<SelectUIStatus, ISavedGameMetadata> p_callback);
		void OpenWithManualConflictResolution(string p_filename, DataSource p_source, bool p_createIfMissing,
			ConflictCallback p_conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> p_completedCallback);
		void ReadBinaryData(ISavedGameMetadata p_metadata, Action<SavedGameRequestStatus, byte[]> p_completedCallback);
		void CommitUpdate(ISavedGameMetadata p_metadata, SavedGameMetadataUpdate p_updateForMetadata, byte[] p_updatedBinaryData,
			Action<SavedGameRequestStatus, ISavedGameMetadata> p_callback);
		void Delete(ISavedGameMetadata p_metadata);
	}

	public struct SavedGameMetadataUpdate
	{
		private TimeSpan? m_playedTime;
		private string m_description;

		public TimeSpan? UpdatedPlayedTime
		{
			get { return m_playedTime; }
		}

		public string UpdatedDescription
		{
			get { return m_description; }
		}

		/// <summary>
		/// There is no cover image setter here, unlike the plug-in's builder, which has
		/// WithUpdatedPngCoverImage.
		/// </summary>
		public struct Builder
		{
			private TimeSpan? m_playedTime;
			private string m_description;

			public Builder WithUpdatedPlayedTime(TimeSpan p_playedTime)
			{
				m_playedTime = p_playedTime;
				return this;
			}

			public Builder WithUpdatedDescription(string p_description)
			{
				m_description = p_description;
				return this;
			}

			public SavedGameMetadataUpdate Build()
			{
				SavedGameMetadataUpdate _update = new SavedGameMetadataUpdate();
				_update.m_playedTime = m_playedTime;
				_update.m_description = m_description;
				return _update;
			}
		}
	}

	internal class LocalSavedGameMetadata : ISavedGameMetadata
	{
		public string Filename { get; private set; }
		public string Description { get; private set; }
		public TimeSpan TotalTimePlayed { get; private set; }
		public DateTime LastModifiedTimestamp { get; private set; }
		public bool IsOpen { get; private set; }

		public LocalSavedGameMetadata(string p_filename, string p_folder, bool p_isOpen)
		{
			Filename = p_filename;
			IsOpen = p_isOpen;
			string _metaPath = Path.Combine(p_folder, LocalSavedGameClient.METADATA_FILE);
			string[] _lines = File.Exists(_metaPath) ? File.ReadAllLines(_metaPath) : new string[0];
			TotalTimePlayed = _lines.Length > 0 ? TimeSpan.FromTicks(long.Parse(_lines[0])) : TimeSpan.Zero;
			Description = _lines.Length > 1 ? _lines[1] : "";
			LastModifiedTimestamp = Directory.GetLastWriteTimeUtc(p_folder);
		}

		public override string ToString()
		{
			return string.Format("[SavedGameMetadata: Filename={0}, Description={1}, TotalTimePlayed={2}, LastModified={3:u}, IsOpen={4}]",
				Filename, Description, TotalTimePlayed, LastModifiedTimestamp, IsOpen);
		}
	}

	internal class LocalSavedGameClient : ISavedGameClient
	{
		public const string DATA_FILE = "data.bin";
		public const string METADATA_FILE = "metadata.txt";

		// The service's rule for save names, and no name of dots only: every save stays in the player's folder.
		private static readonly Regex m_validFilename = new Regex("^(?!\\.+$)[a-zA-Z0-9\\-._~]{1,100}$");

		private readonly ILocalUser m_player;

		public LocalSavedGameClient(ILocalUser p_player)
		{
			m_player = p_player;
		}

		internal string PlayerFolder
		{
			get
			{
				string _id = Regex.Replace(m_player.id, "[^a-zA-Z0-9\\-._~]", "_");
				return Path.Combine(Application.persistentDataPath, "GooglePlayGames", _id);
			}
		}

		public void ShowSelectSavedGameUI(string p_prompt, uint p_maxDisplayedSavedGames, bool p_showCreateSaveUI, bool p_showDeleteSaveUI,
			Action<SelectUIStatus, ISavedGameMetadata> p_callback)
		{
			if (!m_player.authenticated)
			{
				Answer(p_callback, SelectUIStatus.AuthenticationError, (ISavedGameMetadata)null);
				return;
			}
			// No list is shown and the player never picks: the newest save is chosen, or the UI
			// counts as closed when there is none. The prompt only reaches the log, and the create
			// and delete flags are ignored.
			LocalSavedGameMetadata _latest = null;
			int _shown = 0;
			if (Directory.Exists(PlayerFolder))
			{
				List<string> _folders = new List<string>(Directory.GetDirectories(PlayerFolder));
				_folders.Sort((a, b) => Directory.GetLastWriteTimeUtc(b).CompareTo(Directory.GetLastWriteTimeUtc(a)));
				_shown = (int)Math.Min((uint)_folders.Count, p_maxDisplayedSavedGames);
				if (_shown > 0)
				{
					_latest = new LocalSavedGameMetadata(Path.GetFileName(_folders[0]), _folders[0], false);
				}
			}
			Debug.Log("[Google Play Games] " + p_prompt + ": " + _shown + " saved games shown, " + (_latest == null ? "none to choose, closed" : "chose " + _latest.Filename));
			Answer(p_callback, _latest == null ? SelectUIStatus.UserClosedUI : SelectUIStatus.SavedGameSelected, (ISavedGameMetadata)_latest);
		}

		public void OpenWithManualConflictResolution(string p_filename, DataSource p_source, bool p_createIfMissing,
			ConflictCallback p_conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> p_completedCallback)
		{
			// p_source is ignored, since everything is read from the local folder.
			SavedGameRequestStatus _status = Check(p_filename);
			LocalSavedGameMetadata _metadata = null;
			if (_status == SavedGameRequestStatus.Success)
			{
				string _folder = Path.Combine(PlayerFolder, p_filename);
				if (!Directory.Exists(_folder) && p_createIfMissing)
				{
					Directory.CreateDirectory(_folder);
					File.WriteAllBytes(Path.Combine(_folder, DATA_FILE), new byte[0]);
				}
				if (Directory.Exists(_folder))
				{
					_metadata = new LocalSavedGameMetadata(p_filename, _folder, true);
				}
				else
				{
					_status = SavedGameRequestStatus.BadInputError;
				}
			}
			Debug.Log("[Google Play Games] Open saved game " + p_filename + ": " + _status);
			Answer(p_completedCallback, _status, (ISavedGameMetadata)_metadata);
		}

		public void ReadBinaryData(ISavedGameMetadata p_metadata, Action<SavedGameRequestStatus, byte[]> p_completedCallback)
		{
			SavedGameRequestStatus _status = CheckOpen(p_metadata);
			byte[] _data = null;
			if (_status == SavedGameRequestStatus.Success)
			{
				_data = File.ReadAllBytes(Path.Combine(PlayerFolder, p_metadata.Filename, DATA_FILE));
			}
			Debug.Log("[Google Play Games] Read saved game " + (p_metadata == null ? null : p_metadata.Filename) + ": " + _status + (_data == null ? "" : ", " + _data.Length + " bytes"));
			Answer(p_completedCallback, _status, _data);
		}

		public void CommitUpdate(ISavedGameMetadata p_metadata, SavedGameMetadataUpdate p_updateForMetadata, byte[] p_updatedBinaryData,
			Action<SavedGameRequestStatus, ISavedGameMetadata> p_callback)
		{
			SavedGameRequestStatus _status = CheckOpen(p_metadata);
			LocalSavedGameMetadata _committed = null;
			if (_status == SavedGameRequestStatus.Success)
			{
				LocalSavedGameMetadata _old = (LocalSavedGameMetadata)p_metadata;
				string _folder = Path.Combine(PlayerFolder, _old.Filename);
				TimeSpan _played = p_updateForMetadata.UpdatedPlayedTime ?? _old.TotalTimePlayed;
				string _description = p_updateForMetadata.UpdatedDescription ?? _old.Description;
				File.WriteAllBytes(Path.Combine(_folder, DATA_FILE), p_updatedBinaryData ?? new byte[0]);
				File.WriteAllLines(Path.Combine(_folder, METADATA_FILE), new string[] { _played.Ticks.ToString(), _description.Replace('\n', ' ') });
				Directory.SetLastWriteTimeUtc(_folder, DateTime.UtcNow);
				_committed = new LocalSavedGameMetadata(_old.Filename, _folder, false);
			}
			Debug.Log("[Google Play Games] Commit saved game " + (p_metadata == null ? null : p_metadata.Filename) + ": " + _status + (_committed == null ? "" : " " + _committed));
			Answer(p_callback, _status, (ISavedGameMetadata)_committed);
		}

		public void Delete(ISavedGameMetadata p_metadata)
		{
			if (CheckOpen(p_metadata) == SavedGameRequestStatus.Success)
			{
				Directory.Delete(Path.Combine(PlayerFolder, p_metadata.Filename), true);
				Debug.Log("[Google Play Games] Deleted saved game " + p_metadata.Filename);
			}
		}

		private SavedGameRequestStatus Check(string p_filename)
		{
			if (!m_player.authenticated)
			{
				return SavedGameRequestStatus.AuthenticationError;
			}
			return p_filename != null && m_validFilename.IsMatch(p_filename) ? SavedGameRequestStatus.Success : SavedGameRequestStatus.BadInputError;
		}

		// Reading, committing and deleting need a save this client opened that still exists.
		private SavedGameRequestStatus CheckOpen(ISavedGameMetadata p_metadata)
		{
			LocalSavedGameMetadata _metadata = p_metadata as LocalSavedGameMetadata;
			if (_metadata == null || !_metadata.IsOpen)
			{
				return SavedGameRequestStatus.BadInputError;
			}
			SavedGameRequestStatus _status = Check(_metadata.Filename);
			if (_status == SavedGameRequestStatus.Success && !Directory.Exists(Path.Combine(PlayerFolder, _metadata.Filename)))
			{
				return SavedGameRequestStatus.BadInputError;
			}
			return _status;
		}

		private static void Answer<S, T>(Action<S, T> p_callback, S p_status, T p_value)
		{
			if (p_callback != null)
			{
				NextFrame.Run(() => p_callback(p_status, p_value));
			}
		}
	}
}
