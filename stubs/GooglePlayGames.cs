// Stand-in for the Google Play Games plug-in (GooglePlayGames) and the game's console behind it: sign-in
// succeeds; it serves the achievements and leaderboards registered for the game with the progress and best scores
// reported to it, in memory; its achievements and leaderboard screens print what they hold.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        private static PlayGamesPlatform instance;
        private static Dictionary<string, double> achievements = new Dictionary<string, double>();
        private static Dictionary<string, long> leaderboards = new Dictionary<string, long>();
        private string defaultLeaderboard;

        public static bool DebugLogEnabled { get; set; }

        /// <summary>The game's registration on the console: its achievements and leaderboards, none reached yet.</summary>
        public static void RegisterGame(IEnumerable<string> achievementIds, IEnumerable<string> leaderboardIds)
        {
            achievements = achievementIds.ToDictionary(id => id, id => 0d);
            leaderboards = leaderboardIds.ToDictionary(id => id, id => 0L);
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) => instance = new PlayGamesPlatform();

        public static PlayGamesPlatform Activate()
        {
            Social.Active = instance;
            return instance;
        }

        public void SetDefaultLeaderboardForUI(string leaderboardId) => defaultLeaderboard = leaderboardId;

        public ILocalUser localUser => this;
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            // Sign-in here always succeeds and calls back before Authenticate returns, unlike the
            // real plug-in, whose sign-in can fail or be cancelled.
            authenticated = true;
            callback(true);
        }

        public void LoadAchievements(Action<IAchievement[]> callback) =>
            callback(achievements.Select(a => (IAchievement)new Achievement { id = a.Key, percentCompleted = a.Value }).ToArray());

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool known = authenticated && achievements.ContainsKey(achievementID);
            if (known) achievements[achievementID] = Math.Min(100, Math.Max(achievements[achievementID], progress));
            callback(known);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool known = authenticated && leaderboards.ContainsKey(board);
            if (known) leaderboards[board] = Math.Max(leaderboards[board], score);
            callback(known);
        }

        public void ShowAchievementsUI()
        {
            Console.WriteLine("[achievements]");
            foreach (var a in achievements) Console.WriteLine($"  {a.Key}: {a.Value:0.#}%" + (a.Value >= 100 ? " UNLOCKED" : ""));
        }

        public void ShowLeaderboardUI() =>
            Console.WriteLine($"[leaderboard] {defaultLeaderboard}: best score {leaderboards.GetValueOrDefault(defaultLeaderboard)}");

        private class Achievement : IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
            public bool completed => percentCompleted >= 100;
        }
    }
}
