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
        }

        private static void MainLoader()
        {
        }

        private static void GameScene()
        {
        }

        private static void MenuNew()
        {
        }
    }
}
