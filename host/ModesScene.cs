using RC;
using RC.UI;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// What the game modes read in the Game scene: the mission panel of the challenge, Xmas and
    /// tournament modes (task, reward and day texts, the lives bars, the collider that locks the
    /// build grid) in the groups GameModeManager switches, the rover mass bar the challenge modes
    /// hide, the "no lives" message and the scene switcher that takes a finished mode back to the menu.
    /// </summary>
    public static class ModesScene
    {
        public static void Game(GameModeManager modes, Transform ui, Transform controls, SplashController splashes)
        {
            modes.RoverMassIndicator = Build.Fill(Build.Add<UIProgressBar>("RoverMassIndicator", ui));

            // One mission panel serves the challenge (group 3) and Xmas (group 1) modes; the
            // tournament (group 2) shows its own lives bar.
            GameObject mission = Build.Object("Mission", ui);
            GameObject tournament = Build.Object("TournamentMission", ui);
            GameModeManager.ChallengeMissionStruct m = modes.ChallengeMission;
            m.ObjectForSpecialEvent = new[] { mission };
            m.ObjectForDaily = new[] { mission };
            m.ObjectForTournament = new[] { tournament };
            m.TaskMesh = Shadow("TaskMesh", mission.transform);
            m.RewardMesh = Shadow("RewardMesh", mission.transform);
            m.DayMesh = Shadow("DayMesh", mission.transform);
            m.RewardIcon = Build.Add<tk2dSprite>("RewardIcon", mission.transform);
            m.LockConstructZoneCollider = Build.Add<BoxCollider>("LockConstructZone", mission.transform);
            m.LivesBarOfUIElement = Build.Fill(Build.Add<LivesBar>("Lives", mission.transform));
            m.LivesBarOfUICarControls = Build.Fill(Build.Add<LivesBar>("RaceLives", controls));
            modes.ChallengeMission = m;
            mission.SetActive(false);
            tournament.SetActive(false);

            MenuNewScene.Splash<NoDailyLivesMessage>(splashes);
            // The fade that every mode's end (back to the menu) goes through.
            Build.Fill(Build.Add<SceneSwitcher>("SceneSwitcher"), "mainCameraPosition");
        }

        /// <summary>
        /// The Xmas event page (its script is on the page, awake early, and hides it): six level
        /// buttons: the first in the scene, the others its copies (the pool), named Level1..Level6 by the script.
        /// </summary>
        public static RC2.Page Xmas(RC2.Page page)
        {
            XmasLevel level = Build.Add<XmasLevel>("XmasLevel", page.transform);
            level.gameObject.AddComponent<tk2dUIItem>();
            level.gameObject.AddComponent<BoxCollider>();
            Build.Fill(level);
            Build.Fill(Build.Set(page.gameObject.AddComponent<XmasEvenetMenu>(), "page", page, "prefab", level));
            return page;
        }

        private static ShadowTextMesh Shadow(string name, Transform parent)
        {
            return (ShadowTextMesh)Build.Part(typeof(ShadowTextMesh), name, parent);
        }
    }
}
