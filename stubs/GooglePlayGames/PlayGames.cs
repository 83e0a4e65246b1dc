// Stand-in for the Google Play Games plug-in, a plain sign-in service: the local player signs in, the best
// score per leaderboard and the progress per achievement are kept, and the boards print what is kept.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		static PlayGamesPlatform instance;
		bool signedIn;
		/// <summary>The best score per leaderboard id, and the progress per achievement id.</summary>
		public readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
		public readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();

		public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

		public static void InitializeInstance(PlayGamesClientConfiguration configuration) { instance = new PlayGamesPlatform(); }
		public static PlayGamesPlatform Activate() { Social.Active = Instance; return Instance; }

		public ILocalUser localUser { get { return this; } }
		public bool authenticated { get { return signedIn; } }
		public string id { get { return signedIn ? "player-1" : ""; } }

		public void Authenticate(Action<bool> callback)
		{
			signedIn = true;
			callback(true);
		}

		public void SignOut() { signedIn = false; }
		public string GetUserId() { return id; }

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!signedIn) { callback(false); return; }
			if (!Scores.TryGetValue(board, out long best) || score > best) Scores[board] = score;
			callback(true);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (!signedIn) { callback(false); return; }
			Achievements[achievementID] = Math.Max(progress, Achievements.GetValueOrDefault(achievementID));
			callback(true);
		}

		public void ShowLeaderboardUI()
		{
			Debug.Log("[play games] leaderboards:");
			foreach (KeyValuePair<string, long> s in Scores) Debug.Log("  " + s.Key + ": " + s.Value);
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("[play games] achievements:");
			foreach (KeyValuePair<string, double> a in Achievements) Debug.Log("  " + a.Key + ": " + a.Value);
		}
	}
}
