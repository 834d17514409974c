// Stand-in for Unity's Social API (UnityEngine, UnityEngine.SocialPlatforms): a local platform whose user
// signs in at once (id and name from social.json in the data folder, else "local-player"/"Player"; its
// "declines": n makes a user's first n sign-ins fail, as a player who dismisses the prompt) and which
// keeps reported scores and achievement progress in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new Local();

        public static ILocalUser localUser => Active.localUser;
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    /// <summary>
    /// ILocalUser here declares only Authenticate and authenticated, while Unity's ILocalUser also
    /// has friends, underage and LoadFriends, so code that uses those does not build against this
    /// stub.
    /// </summary>
    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    /// <summary>
    /// Unity's ISocialPlatform also loads scores and achievements and creates leaderboards
    /// (LoadScores, LoadAchievements, CreateLeaderboard and more), none of which this interface
    /// declares.
    /// </summary>
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowLeaderboardUI();
        void ShowAchievementsUI();
    }

    public class LocalUser : ILocalUser
    {
        public string userName { get; private set; }
        public string id { get; private set; }
        public bool authenticated { get; private set; }
        int tries;

        public void Authenticate(Action<bool> callback)
        {
            id = "local-player";
            userName = "Player";
            int declines = 0;
            string file = Path.Combine(Application.persistentDataPath, "social.json");
            if (File.Exists(file))
            {
                JsonElement root = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
                if (root.TryGetProperty("id", out JsonElement v)) id = v.GetString();
                if (root.TryGetProperty("name", out v)) userName = v.GetString();
                if (root.TryGetProperty("declines", out v)) declines = v.GetInt32();
            }
            authenticated = ++tries > declines;
            callback(authenticated);
        }
    }

    public class Local : ISocialPlatform
    {
        public readonly Dictionary<string, long> scores = new Dictionary<string, long>();      // board -> last score
        public readonly Dictionary<string, double> progress = new Dictionary<string, double>(); // achievement -> progress

        public ILocalUser localUser { get; } = new LocalUser();

        public void ReportScore(long score, string board, Action<bool> callback) { scores[board] = score; callback(true); }
        public void ReportProgress(string achievementID, double value, Action<bool> callback) { progress[achievementID] = value; callback(true); }
        public void ShowLeaderboardUI() { }
        public void ShowAchievementsUI() { }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
}
