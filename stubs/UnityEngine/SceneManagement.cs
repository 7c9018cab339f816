// Stand-in for the Unity engine: scenes (registered by name as code that builds them). Written from the game scripts' calls; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal sealed class SceneData
    {
        static int s_handles;
        public readonly string name;
        public readonly int handle = ++s_handles;
        public readonly List<GameObject> roots = new List<GameObject>();
        public bool loaded;
        public SceneData(string name) { this.name = name; }
    }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData m_data;
        internal Scene(SceneData data) { m_data = data; }

        public string name => m_data?.name;
        public bool isLoaded => m_data != null && m_data.loaded;
        public int handle => m_data?.handle ?? 0;

        public bool Equals(Scene other) => m_data == other.m_data;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => handle;
        public static bool operator ==(Scene a, Scene b) => a.m_data == b.m_data;
        public static bool operator !=(Scene a, Scene b) => a.m_data != b.m_data;
        public override string ToString() => name;
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> s_registered = new Dictionary<string, Action>();

        /// <summary>Stand-in only: the code that builds the named scene (as the scene file would).</summary>
        public static void RegisterScene(string name, Action build) => s_registered[name] = build;

        static IEnumerable<SceneData> Loaded => Engine.s_scenes.Where(s => s.loaded);

        public static int sceneCount => Loaded.Count();
        public static Scene GetSceneAt(int index) => new Scene(Loaded.ElementAt(index));
        public static Scene GetSceneByName(string name) => new Scene(Loaded.FirstOrDefault(s => s.name == name));
        public static Scene GetActiveScene() => new Scene(Engine.TargetScene());

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
            => Load(sceneName, mode, Time.frameCount);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
            => LoadScene(NameAt(sceneBuildIndex), mode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
            => Load(sceneName, mode, Time.frameCount + 1);

        /// <summary>
        /// Build indices follow registration order here, not build settings; an index out of range
        /// gives a "#n" name that Load rejects with its error.
        /// </summary>
        static string NameAt(int index) => index >= 0 && index < s_registered.Count ? s_registered.Keys.ElementAt(index) : "#" + index;

        static AsyncOperation Load(string name, LoadSceneMode mode, int readyFrame)
        {
            if (name == null || !s_registered.TryGetValue(name, out Action build))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation { m_readyFrame = readyFrame };
            op.m_action = () =>
            {
                if (mode == LoadSceneMode.Single)
                    foreach (SceneData s in Loaded.ToList()) Unload(s);
                Scene scene = Engine.BuildScene(name, build);
                if (mode == LoadSceneMode.Single) Engine.s_activeScene = scene.m_data;
                sceneLoaded?.Invoke(scene, mode);
            };
            Engine.s_operations.Add(op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded || sceneCount <= 1)
            {
                Debug.LogError(scene.isLoaded ? "Unloading the last loaded scene is not supported" : "Scene to unload is invalid");
                return null;
            }
            // The scene's objects are destroyed at once, before the operation is returned, whereas
            // Unity unloads a scene asynchronously.
            Unload(scene.m_data);
            var op = new AsyncOperation { m_readyFrame = Time.frameCount + 1 };
            Engine.s_operations.Add(op);
            return op;
        }

        static void Unload(SceneData scene)
        {
            foreach (GameObject root in scene.roots.ToArray()) Engine.DestroyNow(root);
            scene.loaded = false;
            Engine.s_version++;
            Engine.s_scenes.Remove(scene);
            if (Engine.s_activeScene == scene) Engine.s_activeScene = Loaded.FirstOrDefault();
            sceneUnloaded?.Invoke(new Scene(scene));
        }
    }
}
