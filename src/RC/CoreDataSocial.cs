using System.Collections.Generic;
using Newtonsoft.Json;
using RC.DataItem;
using UnityEngine;

namespace RC
{
    /// <summary>
    /// Social and advertising data: ad switches and limits from the config, game-service ids,
    /// ticker text, the tournament and the planet leaderboards.
    /// </summary>
    public static class CoreDataSocial
    {
        public enum Achievements
        {
            ViewFromAbove,
            VisitToNeighbors,
            ShortMonth,
            Hercules,
            CoinRain
        }

        #region config: IngameCoeff and Advertising

        public static float GameCoinsRewardvideoCoef = 1f;

        /// <summary>
        /// Interstitials are held back while the game has been started at most this many times and
        /// is younger than AdBeforeHours.
        /// </summary>
        public static int AdBeforeStartsIteration = 3;
        public static float AdBeforeHours = 24f;
        /// <summary>Seconds between interstitials.</summary>
        public static float AdTimer = 180f;
        /// <summary>Seconds after start before the first interstitial.</summary>
        public static float AdWarmup = 60f;
        /// <summary>Every AdOfferWhen-th interstitial opens the ad-removal offer.</summary>
        public static int AdOfferWhen = 3;
        public static int AdOfferWhenIterator { get; set; }

        public static bool AdApplovinEnabled = true;
        public static bool AdUnityAdsEnabled = true;
        public static bool AdSupersonicEnabled = true;
        public static bool AdApplovinInterstitialEnabled = true;
        public static bool AdUnityAdsInterstitialEnabled = true;
        public static bool AdSupersonicInterstitialEnabled = true;
        public static bool AdApplovinRewardedEnabled = true;
        public static bool AdUnityAdsRewardedEnabled = true;
        public static bool AdSupersonicRewardedEnabled = true;

        /// <summary>Mediation weights of the enabled networks.</summary>
        public static int ad_mediate_applovin_ratio = 1;
        public static int ad_mediate_unityads_ratio = 1;
        public static int ad_mediate_supersonic_ratio = 1;

        #endregion

        /// <summary>
        /// Counts game starts for the bigfoot offer; kept between sessions.
        /// </summary>
        public static int BigFootOfferIterator
        {
            get { return PlayerPrefs.GetInt("BigFootOfferIterator", 0); }
            set { PlayerPrefs.SetInt("BigFootOfferIterator", value); }
        }

        /// <summary>Ticker text from the ticker server, shown by TickerBar.</summary>
        public static string TickerData = string.Empty;

        public static Dictionary<Achievements, string> GameCenterAchievements = new Dictionary<Achievements, string>
        {
            { Achievements.ViewFromAbove, GPGSIds.achievement_view_from_above },
            { Achievements.VisitToNeighbors, GPGSIds.achievement_visit_to_neighbors },
            { Achievements.ShortMonth, GPGSIds.achievement_short_month },
            { Achievements.Hercules, GPGSIds.achievement_hercules },
            { Achievements.CoinRain, GPGSIds.achievement_coin_rain }
        };

        /// <summary>
        /// Distance boards of the planets; the tournament and the moons have none.
        /// </summary>
        public static Dictionary<Level.Level.LevelName, string> GameCenterLeaderboards = new Dictionary<Level.Level.LevelName, string>
        {
            { Level.Level.LevelName.Tutorial, GPGSIds.leaderboard_tutorial },
            { Level.Level.LevelName.Earth, GPGSIds.leaderboard_earth },
            { Level.Level.LevelName.Mars, GPGSIds.leaderboard_mars },
            { Level.Level.LevelName.PSO318, GPGSIds.leaderboard_pso318 },
            { Level.Level.LevelName.Charon, GPGSIds.leaderboard_charon },
            { Level.Level.LevelName.Cyber931, GPGSIds.leaderboard_cyber931 },
            { Level.Level.LevelName.Mercury, GPGSIds.leaderboard_mercury },
            { Level.Level.LevelName.Pandora, GPGSIds.leaderboard_pandora },
            { Level.Level.LevelName.Venus, GPGSIds.leaderboard_venus },
            { Level.Level.LevelName.Uranus, GPGSIds.leaderboard_uranus },
            { Level.Level.LevelName.Neptune, GPGSIds.leaderboard_neptune },
            { Level.Level.LevelName.Polaris, GPGSIds.leaderboard_polaris },
            { Level.Level.LevelName.Steamcraft, GPGSIds.leaderboard_steamcraft },
            { Level.Level.LevelName.Enceladus, GPGSIds.leaderboard_enceladus },
            { Level.Level.LevelName.Comet, GPGSIds.leaderboard_comet }
        };

        /// <summary>
        /// Earth's neighbours: completing all of them gives VisitToNeighbors.
        /// </summary>
        public static Level.Level.LevelName[] Levels_VisitToNeighbors = new Level.Level.LevelName[]
        {
            Level.Level.LevelName.Mars,
            Level.Level.LevelName.Venus
        };

        public static class Tournament
        {
            /// <summary>Filled by SyncTournament; a seedless placeholder until then.</summary>
            public static TournamentData tournamentData = new TournamentData();

            /// <summary>
            /// Id of the GlobalTimeCounter alarm that runs until the tournament ends.
            /// </summary>
            public const string LeftTime = "TournamentLeftTime";

            /// <summary>Seed of the tournament the player last finished a run in; kept between sessions.</summary>
            public static int OldSeed
            {
                get { return PlayerPrefs.GetInt("TournamentOldSeed", 0); }
                set { PlayerPrefs.SetInt("TournamentOldSeed", value); }
            }

            /// <summary>Best mileage in the OldSeed tournament; kept between sessions.</summary>
            public static int OldRecord
            {
                get { return PlayerPrefs.GetInt("TournamentOldRecord", 0); }
                set { PlayerPrefs.SetInt("TournamentOldRecord", value); }
            }
        }

        public static class PlanetsLeaderboard
        {
            /// <summary>
            /// A planet's board as the leaderboard server sends it, with the first place's rover.
            /// </summary>
            public class PlanetBoardData : LeaderboardData
            {
                [JsonProperty(PropertyName = "winner")]
                public PositionWithRover Winner;
            }

            /// <summary>Filled by SyncTournament.GetPlanetBoardData.</summary>
            public static Dictionary<Level.Level.LevelName, PlanetBoardData> AllPlanetsBoard = new Dictionary<Level.Level.LevelName, PlanetBoardData>();
        }
    }
}
