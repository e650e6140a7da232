// Stand-in for Unity's scene management: scenes load on the next frame, their root objects built by the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene : IEquatable<Scene>
    {
        internal Scene(string name, int handle) { this.name = name; this.handle = handle; }

        public string name { get; }
        public int handle { get; }

        public GameObject[] GetRootGameObjects()
        {
            Scene self = this;
            return PlayerLoop.SceneObjects().Where(o => o.transform.parent == null && o.scene == self).ToArray();
        }

        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public bool Equals(Scene other) => handle == other.handle;
        public override bool Equals(object obj) => obj is Scene other && Equals(other);
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        private static readonly List<Scene> _loaded = new List<Scene>();
        private static readonly List<Action> _pending = new List<Action>();
        private static int _nextHandle = 2;
        private static Scene _active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static Scene DontDestroyOnLoadScene { get; } = new Scene("DontDestroyOnLoad", 1);

        internal static void Reset()
        {
            _loaded.Clear();
            _pending.Clear();
            _active = default;
            sceneLoaded = null;
        }

        public static Scene GetActiveScene() => _active;

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            // As in Unity, a scene that is not in the build logs an error and gives no operation.
            if (!File.Exists(Path.Combine(Engine.ScenesFolder, sceneName + ".json")))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var operation = new AsyncOperation();
            _pending.Add(() =>
            {
                Load(sceneName, mode);
                operation.isDone = true;
            });
            return operation;
        }

        /// <summary>
        /// An operation comes back for any name, and the last loaded scene can be unloaded too,
        /// which Unity refuses to do.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var operation = new AsyncOperation();
            _pending.Add(() =>
            {
                foreach (Scene scene in _loaded.Where(s => s.name == sceneName).ToList())
                    Unload(scene);
                operation.isDone = true;
            });
            return operation;
        }

        /// <summary>Completes the loads asked for before this frame.</summary>
        internal static void ProcessPending()
        {
            List<Action> pending = _pending.ToList();
            _pending.Clear();
            foreach (Action action in pending)
                action();
        }

        internal static void Load(string sceneName, LoadSceneMode mode)
        {
            string file = Path.Combine(Engine.ScenesFolder, sceneName + ".json");
            if (!File.Exists(file))
                throw new InvalidOperationException($"Scene '{sceneName}' couldn't be loaded: no {file}.");
            if (mode == LoadSceneMode.Single)
            {
                foreach (Scene scene in _loaded.ToList())
                    Unload(scene);
            }
            var loaded = new Scene(sceneName, _nextHandle++);
            _loaded.Add(loaded);
            // An additive load also becomes the active scene here, while in Unity an additively
            // loaded scene leaves the active scene unchanged.
            _active = loaded;
            List<GameObject> assets = AssetLoader.Build(File.ReadAllText(file), file);
            Dictionary<Object, Object> map = Cloner.Clone(assets, null);
            List<GameObject> roots = assets.Select(a => (GameObject)map[a]).ToList();
            foreach (GameObject asset in assets)
                PlayerLoop.DestroyNow(asset);
            Cloner.Activate(roots);
            sceneLoaded?.Invoke(loaded, mode);
        }

        private static void Unload(Scene scene)
        {
            foreach (GameObject root in scene.GetRootGameObjects())
                PlayerLoop.DestroyNow(root);
            _loaded.Remove(scene);
        }
    }
}
