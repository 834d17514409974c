// Stand-in for the Google Play Games plugin (PlayGamesPlatform; PlayGamesClientConfiguration in
// GooglePlayGames.BasicApi): once activated it is Social.Active; its local player signs in at once as the
// Social stand-in's LocalUser (id and name from the data folder) and its boards keep the reported scores.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform sInstance;

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (sInstance == null) sInstance = new PlayGamesPlatform();
                return sInstance;
            }
        }

        public readonly Local boards = new Local();
        LocalUser user = new LocalUser();

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { sInstance = new PlayGamesPlatform(); }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return user; } }

        // As the plugin: "0" and "" until signed in.
        public string GetUserId() { return user.authenticated ? user.id : "0"; }

        public string GetUserDisplayName() { return user.authenticated ? user.userName : ""; }

        public void SignOut() { user = new LocalUser(); }

        public void ReportScore(long score, string board, Action<bool> callback) { boards.ReportScore(score, board, callback); }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { boards.ReportProgress(achievementID, progress, callback); }

        public void ShowLeaderboardUI() { }

        public void ShowAchievementsUI() { }
    }
}

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}
