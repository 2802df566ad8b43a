// Stand-in for UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode): a scene is a
// builder the host registers by build index and name, or a resolver for families of names
// (level scenes). A load runs at the start of the next frame: a single load first destroys every
// object not kept with DontDestroyOnLoad; Awake/OnEnable of the new objects run after the builder.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal int handle;
        private string sceneName;

        internal Scene(int handle, string name, int buildIndex)
        {
            this.handle = handle;
            sceneName = name;
            this.buildIndex = buildIndex;
        }

        public string name
        {
            get { return sceneName ?? ""; }
        }

        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        internal const int DontDestroyHandle = -1;

        private sealed class Load
        {
            internal string name;
            internal int buildIndex;
            internal Action build;
            internal LoadSceneMode mode;
            internal AsyncOperation operation;
        }

        private static readonly Dictionary<int, string> namesByIndex = new Dictionary<int, string>();
        private static readonly Dictionary<string, (int index, Action build)> scenes = new Dictionary<string, (int, Action)>();
        private static readonly List<Func<string, Action>> resolvers = new List<Func<string, Action>>();
        private static readonly List<Load> pending = new List<Load>();
        private static Scene active = new Scene(0, "", -1);
        private static int nextHandle = 1;
        private static int building;

        // Scene that objects created now belong to: the one being built, else the active one.
        internal static int HandleForNewObjects
        {
            get { return building != 0 ? building : active.handle; }
        }

        // Host: the scene with this build index and name is made by build.
        public static void Register(int buildIndex, string name, Action build)
        {
            namesByIndex[buildIndex] = name;
            scenes[name] = (buildIndex, build);
        }

        // Host: resolver(name) returns the builder of that scene, or null when there is none.
        public static void Register(Func<string, Action> resolver)
        {
            resolvers.Add(resolver);
        }

        private static Action Resolve(string name, out int buildIndex)
        {
            buildIndex = -1;
            if (name == null)
            {
                return null;
            }
            if (scenes.TryGetValue(name, out (int index, Action build) s))
            {
                buildIndex = s.index;
                return s.build;
            }
            foreach (Func<string, Action> r in resolvers)
            {
                Action build = r(name);
                if (build != null)
                {
                    return build;
                }
            }
            return null;
        }

        internal static bool CanLoad(string name)
        {
            return Resolve(name, out int _) != null;
        }

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadSceneAsync(sceneBuildIndex);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            if (!namesByIndex.TryGetValue(sceneBuildIndex, out string name))
            {
                Debug.LogError("Cannot load scene: Invalid scene name (empty string) and invalid build index " + sceneBuildIndex);
                return null;
            }
            return LoadSceneAsync(name, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        // Null (and an error logged, as in Unity) for a scene that is not registered.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            Action build = Resolve(sceneName, out int index);
            if (build == null)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            Load load = new Load { name = sceneName, buildIndex = index, build = build, mode = mode, operation = new AsyncOperation() };
            pending.Add(load);
            return load.operation;
        }

        internal static void RunPendingLoads()
        {
            Load[] batch = pending.ToArray();
            pending.Clear();
            foreach (Load load in batch)
            {
                Scene scene = new Scene(nextHandle++, load.name, load.buildIndex);
                if (load.mode == LoadSceneMode.Single)
                {
                    foreach (GameObject go in Engine.LiveObjects())
                    {
                        if (go.ownTransform.parentTransform is null && go.sceneHandle != DontDestroyHandle)
                        {
                            Object.DestroyImmediate(go);
                        }
                    }
                    active = scene;
                }
                building = scene.handle;
                Lifecycle.deferDepth++;
                try
                {
                    load.build();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                finally
                {
                    Lifecycle.deferDepth--;
                    building = 0;
                }
                // Wakes everything not yet awoken, i.e. the new scene's objects.
                foreach (GameObject go in Engine.LiveObjects())
                {
                    if (go.ownTransform.parentTransform is null && go.activeInHierarchy)
                    {
                        Lifecycle.Activate(go);
                    }
                }
                load.operation.isDone = true;
            }
        }

        // Forgets loaded scenes and pending loads; registrations stay.
        internal static void Reset()
        {
            pending.Clear();
            active = new Scene(0, "", -1);
            building = 0;
        }
    }
}
