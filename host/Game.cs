using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using Stubs.Servers;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// The engine's part of the game: registers the scene builders, loads scene 0 and turns typed
    /// commands into input and frames. The tests drive the game through the same calls.
    /// </summary>
    public static class Game
    {
        /// <summary>Length of one frame in seconds.</summary>
        public const float Frame = 1f / 30f;

        public static void Start()
        {
            LocalServers.Start();
            Scenes.Register();
            SceneManager.LoadScene(0);
            // Two frames bring up the services; then the app window takes focus, as on a phone
            // (the first "show", before any network answer).
            Wait(2 * Frame);
            Engine.Pause(false);
            // Scene 0 waits on the network (the config) for up to 10 s: its frames give the
            // replies real time to come in, then the first scene loads.
            for (int i = 0; i < 400 && SceneManager.GetActiveScene().buildIndex == 0; i++)
            {
                System.Threading.Thread.Sleep(2);
                Wait(Frame);
            }
            Wait(1f);
        }

        public static void Quit()
        {
            Engine.Quit();
        }

        /// <summary>Steps the frame loop for the given game time.</summary>
        public static void Wait(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / Frame));
            for (int i = 0; i < frames; i++)
            {
                Engine.Step(Frame);
            }
        }

        /// <summary>Runs one typed command and returns what it prints.</summary>
        public static string Run(string command)
        {
            string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words[0])
            {
                case "tap":
                    Tap(Find(command.Substring(command.IndexOf(' ') + 1).Trim()));
                    return null;
                case "drag":
                    Drag(Find(words[1]), Find(words[2]));
                    return null;
                case "hold":
                    Hold(Find(string.Join(" ", words, 1, words.Length - 2)), Seconds(words[words.Length - 1]));
                    return null;
                case "key":
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                    Wait(Frame);
                    return null;
                case "wait":
                    Wait(Seconds(words[1]));
                    return null;
                case "signin":
                    // The player signs in to the game service in its own app and comes back: the
                    // game signs in again on its return.
                    Social.AllowSignIn(words[1], "g" + words[1]);
                    Engine.Pause(true);
                    Engine.Pause(false);
                    Wait(Frame);
                    return null;
                case "link":
                    // The platform hands an opened link to the scene's handler object.
                    GameObject.Find("DeepLinkingHandler").SendMessage("DidGotUrl", words[1]);
                    Wait(Frame);
                    return null;
                case "away":
                    // The player leaves the app for that long (real time) and comes back.
                    Engine.Pause(true);
                    System.Threading.Thread.Sleep(TimeSpan.FromSeconds(Seconds(words[1])));
                    Engine.Pause(false);
                    Wait(Frame);
                    return null;
                case "screen":
                    return Screen();
                default:
                    throw new ArgumentException("unknown command " + words[0]);
            }
        }

        private static float Seconds(string word)
        {
            return float.Parse(word, CultureInfo.InvariantCulture);
        }

        /// <summary>The active object of that name (or ending in that path), tappable ones first.</summary>
        public static GameObject Find(string name)
        {
            GameObject found = Engine.Components<tk2dUIItem>(false).Select(item => item.gameObject).FirstOrDefault(go => Named(go, name))
                ?? Engine.Components<Transform>(false).Select(t => t.gameObject).FirstOrDefault(go => Named(go, name));
            if (found == null)
            {
                throw new ArgumentException("nothing named " + name + " on the screen");
            }
            return found;
        }

        private static bool Named(GameObject go, string name)
        {
            return go.activeInHierarchy && (Shown(go.name) == name || Shown(Path(go)).EndsWith("/" + name, StringComparison.Ordinal));
        }

        /// <summary>A name as typed and printed: a line break in it reads as a space.</summary>
        private static string Shown(string name)
        {
            return name.Replace('\n', ' ');
        }

        private static string Path(GameObject go)
        {
            return go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
        }

        private static Vector3 ScreenPoint(GameObject go)
        {
            Camera camera = Camera.main;
            return camera == null ? go.transform.position : camera.WorldToScreenPoint(go.transform.position);
        }

        /// <summary>
        /// Steps one frame that delivers the input after the scripts' Update, as Unity's input
        /// does: what the press starts runs inside that frame, and what it destroys is gone at
        /// its end.
        /// </summary>
        private static void InFrame(Action input)
        {
            Action once = null;
            once = () =>
            {
                Engine.Updated -= once;
                input();
            };
            Engine.Updated += once;
            Engine.Step(Frame);
        }

        public static void Tap(GameObject go)
        {
            Input.SetMouse(ScreenPoint(go), true);
            tk2dUIItem item = go.GetComponent<tk2dUIItem>();
            InFrame(() => item?.Tap());
            Input.SetMouse(ScreenPoint(go), false);
            Wait(0.1f);
        }

        public static void Hold(GameObject go, float seconds)
        {
            tk2dUIItem item = go.GetComponent<tk2dUIItem>();
            Input.SetMouse(ScreenPoint(go), true);
            InFrame(() => item?.Press());
            Wait(seconds - Frame);
            Input.SetMouse(ScreenPoint(go), false);
            InFrame(() => item?.Release());
        }

        public static void Drag(GameObject from, GameObject to)
        {
            tk2dUIItem item = from.GetComponent<tk2dUIItem>();
            Vector3 start = ScreenPoint(from);
            Input.SetMouse(start, true);
            InFrame(() => item?.Press());
            Vector3 end = ScreenPoint(to);
            for (int i = 1; i <= 10; i++)
            {
                Input.SetMouse(Vector3.Lerp(start, end, i / 10f), true);
                Wait(Frame);
            }
            Input.SetMouse(end, false);
            InFrame(() => item?.Release());
            Wait(0.1f - Frame);
        }

        /// <summary>The visible texts, the sprites shown and the tappable names of the active scene objects.</summary>
        public static string Screen()
        {
            StringBuilder text = new StringBuilder("scene " + SceneManager.GetActiveScene().name + "\n");
            foreach (tk2dTextMesh mesh in Engine.Components<tk2dTextMesh>(false))
            {
                if (!string.IsNullOrWhiteSpace(mesh.text))
                {
                    text.Append("  text  ").Append(mesh.gameObject.name).Append(": ").Append(mesh.text.Replace("\n", " | ")).Append('\n');
                }
            }
            List<string> sprites = Engine.Components<tk2dBaseSprite>(false).Where(sprite => sprite.spriteId != 0).Select(sprite => sprite.gameObject.name + "#" + sprite.spriteId).ToList();
            if (sprites.Count > 0)
            {
                text.Append("  sprite ").Append(string.Join(", ", sprites)).Append('\n');
            }
            List<string> tappable = Engine.Components<tk2dUIItem>(false).Where(item => item.enabled).Select(item => Shown(item.gameObject.name)).Distinct().ToList();
            text.Append("  tap   ").Append(string.Join(", ", tappable));
            return text.ToString();
        }
    }
}
