// Stand-in for Google Play Games for Unity: a local account, saved games and legacy cloud state kept in a folder, reports recorded.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames.BasicApi
{
	public enum DataSource
	{
		ReadCacheOrNetwork
	}

	public interface OnStateLoadedListener
	{
		void OnStateLoaded(bool success, int slot, byte[] data);
	}

	public struct PlayGamesClientConfiguration
	{
		public class Builder
		{
			/// <summary>
			/// Does nothing here, so saved games work without it; with the real plug-in the
			/// saved-games API needs this enabled.
			/// </summary>
			public Builder EnableSavedGames()
			{
				return this;
			}

			public Builder EnableDeprecatedCloudSave()
			{
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration();
			}
		}
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SavedGameRequestStatus
	{
		Success = 1,
		AuthenticationError = -3,
		BadInputError = -4
	}

	public interface ISavedGameMetadata
	{
		bool IsOpen { get; }
		string Filename { get; }
		string Description { get; }
		TimeSpan TotalTimePlayed { get; }
	}

	public interface IConflictResolver
	{
		void ChooseMetadata(ISavedGameMetadata chosenMetadata);
	}

	public delegate void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData);

	public struct SavedGameMetadataUpdate
	{
		public TimeSpan? UpdatedPlayedTime;
		public string UpdatedDescription;

		public class Builder
		{
			SavedGameMetadataUpdate m_update;

			public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime)
			{
				m_update.UpdatedPlayedTime = newPlayedTime;
				return this;
			}

			public Builder WithUpdatedDescription(string description)
			{
				m_update.UpdatedDescription = description;
				return this;
			}

			public SavedGameMetadataUpdate Build()
			{
				return m_update;
			}
		}
	}

	public interface ISavedGameClient
	{
		void OpenWithManualConflictResolution(string filename, DataSource source, bool prefetchDataOnConflict, ConflictCallback conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
	}
}

namespace GooglePlayGames
{
	public class PlayGamesLocalUser : ILocalUser
	{
		public bool authenticated { get; internal set; }

		public string id
		{
			// Gives a fixed id and name once authenticated; the real plug-in returns those of the
			// signed-in player.
			get { return authenticated ? "g01234567890" : string.Empty; }
		}

		public string userName
		{
			get { return authenticated ? "Player" : string.Empty; }
		}
	}

	class LocalSavedGame : ISavedGameMetadata
	{
		public bool IsOpen { get; set; }
		public string Filename { get; set; }
		public string Description { get; set; }
		public TimeSpan TotalTimePlayed { get; set; }

		public string path
		{
			get { return Path.Combine(PlayGamesPlatform.StorageFolder, Filename); }
		}
	}

	class LocalSavedGameClient : ISavedGameClient
	{
		static SavedGameRequestStatus check(string _filename, ISavedGameMetadata _metadata)
		{
			if (!PlayGamesPlatform.Instance.localUser.authenticated)
			{
				return SavedGameRequestStatus.AuthenticationError;
			}
			bool _ok = _filename != null ? Regex.IsMatch(_filename, "^[a-zA-Z0-9._~-]{1,100}$") : _metadata is LocalSavedGame && _metadata.IsOpen;
			return _ok ? SavedGameRequestStatus.Success : SavedGameRequestStatus.BadInputError;
		}

		/// <summary>
		/// The conflict callback, source and prefetch flag are ignored here, because the single
		/// local copy never conflicts, whereas the real client can call conflictCallback.
		/// </summary>
		public void OpenWithManualConflictResolution(string filename, DataSource source, bool prefetchDataOnConflict, ConflictCallback conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
		{
			PluginAgent.later(() =>
			{
				SavedGameRequestStatus _status = check(filename, null);
				if (_status != SavedGameRequestStatus.Success)
				{
					completedCallback(_status, null);
					return;
				}
				LocalSavedGame _game = new LocalSavedGame { IsOpen = true, Filename = filename, Description = string.Empty };
				if (File.Exists(_game.path + ".meta"))
				{
					string[] _meta = File.ReadAllLines(_game.path + ".meta");
					_game.TotalTimePlayed = TimeSpan.FromTicks(long.Parse(_meta[0]));
					_game.Description = _meta.Length > 1 ? _meta[1] : string.Empty;
				}
				completedCallback(_status, _game);
			});
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			PluginAgent.later(() =>
			{
				SavedGameRequestStatus _status = check(null, metadata);
				if (_status != SavedGameRequestStatus.Success)
				{
					completedCallback(_status, null);
					return;
				}
				string _data = ((LocalSavedGame)metadata).path + ".sav";
				completedCallback(_status, File.Exists(_data) ? File.ReadAllBytes(_data) : new byte[0]);
			});
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
		{
			PluginAgent.later(() =>
			{
				SavedGameRequestStatus _status = check(null, metadata);
				if (_status != SavedGameRequestStatus.Success)
				{
					completedCallback(_status, null);
					return;
				}
				LocalSavedGame _game = (LocalSavedGame)metadata;
				_game.IsOpen = false;
				LocalSavedGame _saved = new LocalSavedGame { Filename = _game.Filename, TotalTimePlayed = updateForMetadata.UpdatedPlayedTime ?? _game.TotalTimePlayed, Description = updateForMetadata.UpdatedDescription ?? _game.Description };
				Directory.CreateDirectory(PlayGamesPlatform.StorageFolder);
				File.WriteAllBytes(_saved.path + ".sav", updatedBinaryData);
				File.WriteAllLines(_saved.path + ".meta", new[] { _saved.TotalTimePlayed.Ticks.ToString(), _saved.Description });
				completedCallback(_status, _saved);
			});
		}
	}

	public class PlayGamesPlatform : ISocialPlatform
	{
		// stand-in: the folder of the saved games (<name>.sav, <name>.meta), the legacy state (state<slot>.dat) and reports.txt
		public static string StorageFolder = Path.Combine(Directory.GetCurrentDirectory(), "googleplay");

		static PlayGamesPlatform m_instance;

		PlayGamesLocalUser m_user = new PlayGamesLocalUser();
		ISavedGameClient m_savedGame = new LocalSavedGameClient();

		// stand-in: every score, achievement, increment and UI shown, in order ("score <board> <value>", "ui leaderboards", ...)
		public readonly List<string> Reports = new List<string>();

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (m_instance == null)
				{
					m_instance = new PlayGamesPlatform();
				}
				return m_instance;
			}
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			if (m_instance == null)
			{
				m_instance = new PlayGamesPlatform();
			}
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser
		{
			get { return m_user; }
		}

		public ISavedGameClient SavedGame
		{
			get { return m_savedGame; }
		}

		/// <summary>
		/// Always succeeds after the deferred call, with no sign-in UI or network, unlike the real
		/// plug-in, where sign-in can fail or be cancelled.
		/// </summary>
		public void Authenticate(ILocalUser user, Action<bool> callback)
		{
			PluginAgent.later(() =>
			{
				m_user.authenticated = true;
				callback(true);
			});
		}

		public void SignOut()
		{
			m_user.authenticated = false;
		}

		/// <summary>
		/// Records the score in Reports and reports.txt instead of sending it; the callback gets
		/// false when no user is signed in.
		/// </summary>
		public void ReportScore(long score, string board, Action<bool> callback)
		{
			report(callback, "score {0} {1}", board, score);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			report(callback, "achievement {0} {1}", achievementID, progress);
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			report(callback, "increment {0} {1}", achievementID, steps);
		}

		/// <summary>
		/// Shows nothing: the request is only recorded, and only while a user is signed in.
		/// </summary>
		public void ShowAchievementsUI()
		{
			report(null, "ui achievements");
		}

		public void ShowLeaderboardUI()
		{
			report(null, "ui leaderboards");
		}

		public void ShowLeaderboardUI(string lbId)
		{
			report(null, "ui leaderboard {0}", lbId);
		}

		public void LoadState(int slot, OnStateLoadedListener listener)
		{
			PluginAgent.later(() =>
			{
				string _path = Path.Combine(StorageFolder, "state" + slot + ".dat");
				listener.OnStateLoaded(m_user.authenticated, slot, m_user.authenticated && File.Exists(_path) ? File.ReadAllBytes(_path) : null);
			});
		}

		void report(Action<bool> _callback, string _format, params object[] _args)
		{
			bool _ok = m_user.authenticated;
			if (_ok)
			{
				string _line = string.Format(CultureInfo.InvariantCulture, _format, _args);
				Reports.Add(_line);
				Directory.CreateDirectory(StorageFolder);
				File.AppendAllText(Path.Combine(StorageFolder, "reports.txt"), _line + "\n");
			}
			if (_callback != null)
			{
				PluginAgent.later(() => _callback(_ok));
			}
		}
	}
}
