// Stand-in for Unity's UnityEngine.Social (the platform's game services: Game Center / Play Games, not available
// here): signs in at once, keeps reported achievements, records which native UI was asked for; SignOut() is the
// player signing out inside that UI.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class LocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }

        public void SignOut()
        {
            authenticated = false;
            Social.ShownUI = null;
        }
    }

    public static class Social
    {
        public static readonly LocalUser localUser = new LocalUser();
        public static readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();

        public static string ShownUI { get; internal set; }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (localUser.authenticated)
            {
                Achievements[achievementID] = progress;
            }
            callback(localUser.authenticated);
        }

        public static void ResetAllAchievements(Action<bool> callback)
        {
            Achievements.Clear();
            callback(localUser.authenticated);
        }

        public static void ShowAchievementsUI()
        {
            ShownUI = "achievements";
        }

        public static void ShowLeaderboardUI()
        {
            ShownUI = "leaderboards";
        }
    }
}
