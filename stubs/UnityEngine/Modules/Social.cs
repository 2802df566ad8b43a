// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms: off-device no player is signed in.
// Authenticate and the Report* calls answer false, LoadAchievements answers an empty list, all on the
// next frame; the local user's name and id are empty.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string userName { get; }
        string id { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static readonly ILocalUser user = new SignedOutUser();

        public static ILocalUser localUser
        {
            get { return user; }
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("Social: no leaderboard UI off-device");
        }

        public static void ShowAchievementsUI()
        {
            Debug.Log("Social: no achievements UI off-device");
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            NextFrame.Run(() => callback(new IAchievement[0]));
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            NextFrame.Run(() => callback(false));
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            NextFrame.Run(() => callback(false));
        }

        class SignedOutUser : ILocalUser
        {
            public string userName
            {
                get { return ""; }
            }

            public string id
            {
                get { return ""; }
            }

            public void Authenticate(Action<bool> callback)
            {
                NextFrame.Run(() => callback(false));
            }
        }
    }
}
