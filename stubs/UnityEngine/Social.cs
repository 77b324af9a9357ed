// Stand-in for Unity 4's Social API: UnityEngine.Social hands on to Social.Active (by default Unity's local platform).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void Authenticate(ILocalUser _user, Action<bool> _callback);
		void ReportScore(long _score, string _board, Action<bool> _callback);
		void ReportProgress(string _achievementID, double _progress, Action<bool> _callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	// Unity's default platform: a local user that signs in when asked; reports succeed and are kept nowhere.
	public class Local : ISocialPlatform, ILocalUser
	{
		public string userName => "Local";
		public string id => "0";
		public bool authenticated { get; private set; }
		public ILocalUser localUser => this;

		public void Authenticate(ILocalUser _user, Action<bool> _callback)
		{
			authenticated = true;
			_callback?.Invoke(true);
		}

		public void ReportScore(long _score, string _board, Action<bool> _callback) => _callback?.Invoke(authenticated);
		public void ReportProgress(string _achievementID, double _progress, Action<bool> _callback) => _callback?.Invoke(authenticated);
		public void ShowAchievementsUI()
		{
		}
		public void ShowLeaderboardUI()
		{
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		internal static ISocialPlatform s_active;

		public static ISocialPlatform Active { get => s_active ??= new Local(); set => s_active = value; }
		public static ILocalUser localUser => Active.localUser;
		public static void ReportScore(long _score, string _board, Action<bool> _callback) => Active.ReportScore(_score, _board, _callback);
		public static void ReportProgress(string _achievementID, double _progress, Action<bool> _callback) => Active.ReportProgress(_achievementID, _progress, _callback);
		public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
		public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
	}
}
