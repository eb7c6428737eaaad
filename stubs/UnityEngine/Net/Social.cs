// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): a local sign-in and platform service that logs what it is asked and keeps it in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active { get; set; } = new Local();
		static Social() { StandIn.Resetting += () => Active = new Local(); }
		public static ILocalUser localUser => Active.localUser;
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
		string userName { get; }
		string id { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	public class LocalUser : ILocalUser
	{
		public bool authenticated { get; private set; }
		public string userName => Environment.UserName;
		public string id => Environment.UserName;

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			Debug.Log("Social: signed in as " + userName);
			callback?.Invoke(true);
		}

		public void SetAuthenticated(bool value)
		{
			authenticated = value;
			Debug.Log("Social: " + (value ? "signed in" : "signed out"));
		}
	}

	public class Local : ISocialPlatform
	{
		readonly LocalUser user = new LocalUser();
		public readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
		public readonly Dictionary<string, double> Progress = new Dictionary<string, double>();

		public ILocalUser localUser => user;

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log("Social: ReportScore " + score + " to " + board + (user.authenticated ? "" : " refused, not signed in"));
			if (user.authenticated) Scores[board] = score;
			callback?.Invoke(user.authenticated);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Debug.Log("Social: ReportProgress " + progress + " to " + achievementID + (user.authenticated ? "" : " refused, not signed in"));
			if (user.authenticated) Progress[achievementID] = Math.Max(progress, Progress.TryGetValue(achievementID, out double old) ? old : 0);
			callback?.Invoke(user.authenticated);
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("Social: ShowAchievementsUI [" + string.Join(", ", Progress.Select(p => p.Key + " " + p.Value)) + "]");
		}

		public void ShowLeaderboardUI()
		{
			Debug.Log("Social: ShowLeaderboardUI [" + string.Join(", ", Scores.Select(p => p.Key + " " + p.Value)) + "]");
		}
	}
}
