using System;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// The builders of the scenes the scripts load: each creates the scene's objects and wires the
    /// fields its scripts read. A scene whose classes are not in the build yet starts empty.
    /// </summary>
    public static class Scenes
    {
        public static void Register()
        {
            SceneManager.Register(0, "MainLoader", MainLoader);
            SceneManager.Register(1, "Game", GameScene);
            SceneManager.Register(2, "MenuNew", MenuNew);
            SceneManager.Register(LevelScenes.Resolve);
        }

        private static void MainLoader()
        {
            MainLoaderScene.Create();
            EventsScene.Alarms();
            Links();
        }

        private static void GameScene()
        {
            Host.GameScene.Build();
            EventsScene.Alarms();
            Links();
        }

        private static void MenuNew()
        {
            MenuNewScene.Build();
            EventsScene.Alarms();
            Links();
        }

        /// <summary>The object the platform hands a link to (the host's link command), in each scene.</summary>
        private static void Links()
        {
            Build.Add<RC.DeepLinkingHandler>("DeepLinkingHandler");
        }
    }
}
