// Stand-in for Unity's social API (UnityEngine.Social, UnityEngine.SocialPlatforms and
// UnityEngine.SocialPlatforms.GameCenter) as backed by a game service: one recording platform.
// Sign-in succeeds at once; achievement progress, scores and the service screens shown are
// recorded in public lists that the host reads. Callbacks are called at once.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
		bool hidden { get; }
	}

	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	/// <summary>One achievement as the service holds it.</summary>
	public class Achievement : IAchievement
	{
		public Achievement(string id, bool hidden)
		{
			this.id = id;
			this.hidden = hidden;
		}

		public string id { get; set; }
		public double percentCompleted { get; set; }
		public bool completed { get { return percentCompleted >= 100.0; } }
		public bool hidden { get; set; }

		internal Achievement Copy() { return new Achievement(id, hidden) { percentCompleted = percentCompleted }; }
	}

	class LocalUser : ILocalUser
	{
		public bool authenticated { get; set; }

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			if (callback != null) callback(true);
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static readonly LocalUser user = new LocalUser();

		/// <summary>The service's achievements by id: the host adds the game's own (as the service
		/// is configured); ReportProgress records progress here, adding ids it did not know.</summary>
		public static readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();
		/// <summary>Every score reported, in order.</summary>
		public static readonly List<(string board, long score)> reportedScores = new List<(string board, long score)>();
		/// <summary>Every service screen shown, in order: "achievements" or "leaderboard &lt;id&gt;".</summary>
		public static readonly List<string> shownUI = new List<string>();

		public static ILocalUser localUser { get { return user; } }

		internal static void SignOut() { user.authenticated = false; }

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			var list = new List<IAchievement>();
			if (user.authenticated)
				foreach (Achievement a in achievements.Values) list.Add(a.Copy());
			callback(list.ToArray());
		}

		/// <summary>Progress never goes back; any report reveals a hidden achievement.</summary>
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool ok = user.authenticated && !string.IsNullOrEmpty(achievementID);
			if (ok)
			{
				if (!achievements.TryGetValue(achievementID, out Achievement a))
					achievements[achievementID] = a = new Achievement(achievementID, false);
				a.hidden = false;
				if (progress > a.percentCompleted) a.percentCompleted = Math.Min(progress, 100.0);
			}
			if (callback != null) callback(ok);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			bool ok = user.authenticated && !string.IsNullOrEmpty(board);
			if (ok) reportedScores.Add((board, score));
			if (callback != null) callback(ok);
		}

		public static void ShowAchievementsUI() { shownUI.Add("achievements"); }

		internal static void ShowLeaderboardUI(string board) { shownUI.Add("leaderboard " + board); }
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform
	{
		/// <summary>Clears the progress of every achievement.</summary>
		public static void ResetAllAchievements(Action<bool> callback)
		{
			foreach (Achievement a in Social.achievements.Values) a.percentCompleted = 0.0;
			if (callback != null) callback(true);
		}
	}
}
