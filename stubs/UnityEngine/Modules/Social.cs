// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms: off-device no player is signed in.
// Authenticate and the Report* calls answer false, LoadAchievements answers an empty list, all on the
// next frame; the local user's name and id are empty. AllowSignIn (the host's signin command or a
// test) lets the player sign in; from then on Authenticate and the Report* calls answer true, with
// that player's name and id.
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
        static readonly LocalUser user = new LocalUser();

        /// <summary>Lets the next sign-in succeed as this player, in place of any other (the host's signin command, tests).</summary>
        public static void AllowSignIn(string userName, string id)
        {
            user.allowed = new[] { userName, id };
        }

        /// <summary>Signs the player out again (a test's fresh device).</summary>
        public static void SignOut()
        {
            user.allowed = null;
            user.signedIn = null;
        }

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
            bool success = user.signedIn != null;
            NextFrame.Run(() => callback(success));
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool success = user.signedIn != null;
            NextFrame.Run(() => callback(success));
        }

        class LocalUser : ILocalUser
        {
            internal string[] allowed;
            internal string[] signedIn;

            public string userName
            {
                get { return signedIn == null ? "" : signedIn[0]; }
            }

            public string id
            {
                get { return signedIn == null ? "" : signedIn[1]; }
            }

            public void Authenticate(Action<bool> callback)
            {
                signedIn = allowed;
                bool success = signedIn != null;
                NextFrame.Run(() => callback(success));
            }
        }
    }
}
