// Stand-in for the Google Play Games plugin for Unity, in its form before v11 (GooglePlayGames,
// GooglePlayGames.BasicApi, GooglePlayGames.BasicApi.SavedGame): not the plugin. The platform is
// the recording one behind UnityEngine.Social. Saved games live in a store kept in memory for the
// whole process (SavedGameStore.snapshots), beyond a PlayerPrefs wipe, so that a game saved on one
// "install" can be read back on another. Callbacks are called at once.
using System;
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static PlayGamesPlatform instance;
		static PlayGamesClientConfiguration configuration;
		static readonly ISavedGameClient savedGames = new SavedGameStore();

		public static bool DebugLogEnabled { get; set; }

		public static void InitializeInstance(PlayGamesClientConfiguration config)
		{
			configuration = config;
		}

		public static PlayGamesPlatform Instance
		{
			get { return instance ?? (instance = new PlayGamesPlatform()); }
		}

		/// <summary>Makes this the platform behind Social (there is only the one here).</summary>
		public static PlayGamesPlatform Activate() { return Instance; }

		/// <summary>The saved-game client; null unless the configuration enabled saved games.</summary>
		public ISavedGameClient SavedGame { get { return configuration != null && configuration.savedGamesEnabled ? savedGames : null; } }

		public void SignOut() { Social.SignOut(); }

		public void ShowLeaderboardUI(string leaderboardId) { Social.ShowLeaderboardUI(leaderboardId); }
	}
}

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		internal bool savedGamesEnabled;

		public class Builder
		{
			bool savedGames;

			public Builder EnableSavedGames()
			{
				savedGames = true;
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration { savedGamesEnabled = savedGames };
			}
		}
	}

	public enum DataSource { ReadNetworkOnly }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SavedGameRequestStatus { Success, AuthenticationError, BadInputError }

	public enum ConflictResolutionStrategy { UseUnmerged }

	public interface ISavedGameMetadata
	{
		string Filename { get; }
		string Description { get; }
		TimeSpan TotalTimePlayed { get; }
	}

	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
	}

	public struct SavedGameMetadataUpdate
	{
		internal string description;
		internal TimeSpan? playedTime;

		public class Builder
		{
			string description;
			TimeSpan? playedTime;

			public Builder WithUpdatedDescription(string description)
			{
				this.description = description;
				return this;
			}

			public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime)
			{
				playedTime = newPlayedTime;
				return this;
			}

			public SavedGameMetadataUpdate Build()
			{
				return new SavedGameMetadataUpdate { description = description, playedTime = playedTime };
			}
		}
	}

	/// <summary>One saved game: its metadata and its bytes.</summary>
	public class Snapshot : ISavedGameMetadata
	{
		public Snapshot(string filename) { Filename = filename; }

		public string Filename { get; private set; }
		/// <summary>Empty until a commit gives it a description.</summary>
		public string Description { get; set; } = string.Empty;
		public TimeSpan TotalTimePlayed { get; set; }
		public byte[] Data = new byte[0];
	}

	/// <summary>The saved-game client over a store kept in memory for the whole process.</summary>
	public class SavedGameStore : ISavedGameClient
	{
		/// <summary>The saved games by file name, as committed; the host may read or fill it.</summary>
		public static readonly Dictionary<string, Snapshot> snapshots = new Dictionary<string, Snapshot>();

		/// <summary>Opens the saved game of that name, or a new empty one if none was committed.</summary>
		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
		{
			if (!Social.localUser.authenticated) { completedCallback(SavedGameRequestStatus.AuthenticationError, null); return; }
			if (string.IsNullOrEmpty(filename)) { completedCallback(SavedGameRequestStatus.BadInputError, null); return; }
			Snapshot open = new Snapshot(filename);
			if (snapshots.TryGetValue(filename, out Snapshot saved))
			{
				open.Description = saved.Description;
				open.TotalTimePlayed = saved.TotalTimePlayed;
			}
			completedCallback(SavedGameRequestStatus.Success, open);
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			if (!Social.localUser.authenticated) { completedCallback(SavedGameRequestStatus.AuthenticationError, null); return; }
			if (metadata == null) { completedCallback(SavedGameRequestStatus.BadInputError, null); return; }
			byte[] data = snapshots.TryGetValue(metadata.Filename, out Snapshot saved) ? saved.Data : new byte[0];
			completedCallback(SavedGameRequestStatus.Success, (byte[])data.Clone());
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
		{
			if (!Social.localUser.authenticated) { completedCallback(SavedGameRequestStatus.AuthenticationError, null); return; }
			if (metadata == null || updatedBinaryData == null) { completedCallback(SavedGameRequestStatus.BadInputError, null); return; }
			Snapshot saved = new Snapshot(metadata.Filename)
			{
				Description = updateForMetadata.description ?? metadata.Description,
				TotalTimePlayed = updateForMetadata.playedTime ?? metadata.TotalTimePlayed,
				Data = (byte[])updatedBinaryData.Clone()
			};
			snapshots[saved.Filename] = saved;
			completedCallback(SavedGameRequestStatus.Success, new Snapshot(saved.Filename) { Description = saved.Description, TotalTimePlayed = saved.TotalTimePlayed });
		}
	}
}
