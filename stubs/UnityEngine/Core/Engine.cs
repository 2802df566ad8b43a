// Host-facing engine loop (not Unity API): the host and the tests step frames, pause, quit and
// reset the world here. Also holds the object registry the engine stand-ins share.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Engine
    {
        internal sealed class Timed
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float next;
            internal float rate;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Component> pendingStart = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Timed> invokes = new List<Timed>();
        // Awoken components that have Update, LateUpdate or FixedUpdate, in Awake order.
        private static readonly List<Component> ticking = new List<Component>();
        private static string dataPath;

        public static event Action<float> FixedStepped;
        public static event Action Updated;
        public static event Action Resetting;

        // Application.persistentDataPath; created on first use.
        public static string DataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Path.GetFullPath(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA") ?? "persistent");
                }
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value == null ? null : Path.GetFullPath(value); }
        }

        // A GameObject that is an asset: no messages, not found by Find*; Instantiate gives a live copy.
        public static GameObject NewPrefab(string name)
        {
            return new GameObject(name, true);
        }

        // Live scene components of a type (prefab assets excluded).
        public static IEnumerable<T> Components<T>(bool includeInactive)
        {
            foreach (GameObject go in LiveObjects())
            {
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                // By index, so callers may add objects and components while enumerating.
                for (int i = 0; i < go.components.Count; i++)
                {
                    if (go.components[i] is T t && !go.components[i].destroyed)
                    {
                        yield return t;
                    }
                }
            }
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            for (int i = 0; i < objects.Count; i++)
            {
                GameObject go = objects[i];
                if (!go.destroyed && !go.IsAsset)
                {
                    yield return go;
                }
            }
        }

        internal static void Track(Component c)
        {
            if (Messages.Has(c, "Update") || Messages.Has(c, "LateUpdate") || Messages.Has(c, "FixedUpdate"))
            {
                ticking.Add(c);
            }
        }

        // One frame of deltaTime seconds (unscaled).
        public static void Step(float deltaTime)
        {
            Input.BeginFrame();
            Time.BeginFrame(deltaTime);
            SceneManagement.SceneManager.RunPendingLoads();
            RunStarts();
            while (Time.FixedStepDue)
            {
                Time.BeginFixed();
                Tick("FixedUpdate");
                Raise(() => FixedStepped?.Invoke(Time.fixedDeltaTime));
                RunCoroutines(Coroutine.Wait.Fixed);
                Time.EndFixed();
                RunStarts();
            }
            RunStarts();
            Tick("Update");
            RunInvokes();
            RunCoroutines(Coroutine.Wait.Frame);
            Raise(() => Updated?.Invoke());
            Tick("LateUpdate");
            RunDestroys();
            RunCoroutines(Coroutine.Wait.EndOfFrame);
            RunDestroys();
            objects.RemoveAll(o => o.destroyed);
            ticking.RemoveAll(c => c.destroyed);
        }

        // A throwing handler is logged and the frame goes on, as with script messages.
        private static void Raise(Action raise)
        {
            try
            {
                raise();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                Component[] batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (Component c in batch)
                {
                    if (!c.started && c.enableSent && !c.destroyed)
                    {
                        c.started = true;
                        Messages.Send(c, "Start");
                    }
                }
            }
        }

        private static void Tick(string message)
        {
            foreach (Component c in ticking.ToArray())
            {
                if (c.started && c.enableSent && !c.destroyed)
                {
                    Messages.Send(c, message);
                }
            }
        }

        private static void RunInvokes()
        {
            foreach (Timed t in invokes.ToArray())
            {
                if (t.owner.destroyed)
                {
                    invokes.Remove(t);
                    continue;
                }
                if (Time.time < t.next || !invokes.Contains(t))
                {
                    continue;
                }
                if (t.rate > 0f)
                {
                    t.next += t.rate;
                }
                else
                {
                    invokes.Remove(t);
                }
                Messages.Send(t.owner, t.method);
            }
        }

        private static void RunCoroutines(Coroutine.Wait phase)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.Ready(phase))
                {
                    c.Resume();
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        private static void RunDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch)
                {
                    Lifecycle.DestroyNow(o);
                }
            }
        }

        // Sends OnApplicationFocus/OnApplicationPause as a phone does when the app goes to the
        // background (paused) and back.
        public static void Pause(bool paused)
        {
            if (paused)
            {
                Broadcast("OnApplicationFocus", false);
                Broadcast("OnApplicationPause", true);
            }
            else
            {
                Broadcast("OnApplicationPause", false);
                Broadcast("OnApplicationFocus", true);
            }
        }

        // Set by Application.Quit: the game asked to end.
        public static bool QuitRequested { get; internal set; }

        // Sends OnApplicationQuit to every active script.
        public static void Quit()
        {
            foreach (Component c in Components<Component>(false))
            {
                Messages.Send(c, "OnApplicationQuit");
            }
        }

        private static void Broadcast(string message, bool value)
        {
            foreach (Component c in Components<Component>(false))
            {
                Messages.Send(c, message, value);
            }
        }

        // Destroys every object (scene objects get OnDisable/OnDestroy), forgets loaded scenes,
        // time, coroutines and cached assets, reloads PlayerPrefs from disk, then raises Resetting.
        // Registered scene builders are kept.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.ownTransform.parentTransform is null)
                {
                    Lifecycle.DestroyNow(go);
                }
            }
            objects.Clear();
            pendingDestroy.Clear();
            pendingStart.Clear();
            coroutines.Clear();
            invokes.Clear();
            ticking.Clear();
            Lifecycle.deferDepth = 0;
            Time.Reset();
            Input.Reset();
            SceneManagement.SceneManager.Reset();
            Resources.Reset();
            PlayerPrefs.Reload();
            QuitRequested = false;
            Resetting?.Invoke();
        }
    }
}
