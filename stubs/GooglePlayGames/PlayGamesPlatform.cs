// Stand-in for the Google Play Games plug-in: configuration and activation only keep state.
// Sign-in itself goes through UnityEngine.Social, which reports not signed in off-device.
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform instance;
        private BasicApi.PlayGamesClientConfiguration configuration;

        public static bool DebugLogEnabled { get; set; }

        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform { configuration = configuration };
        }

        public static PlayGamesPlatform Activate()
        {
            if (instance == null)
            {
                InitializeInstance(new BasicApi.PlayGamesClientConfiguration());
            }
            Debug.Log("PlayGamesPlatform: activated (Google Play Games is not available off-device)");
            return instance;
        }
    }
}
