// Stand-in for UnityEngine.SceneManagement: scenes are builders the host registers by name;
// loading one runs its builder on the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Additive
    }

    /// <summary>A scene looked up by name; isLoaded once its builder has run.</summary>
    public struct Scene
    {
        internal Scene(bool isLoaded)
        {
            this.isLoaded = isLoaded;
        }

        public bool isLoaded { get; }
    }

    /// <summary>
    /// Loads scenes. Host: RegisterScene(name, build) gives the code that creates a scene's
    /// objects; LoadSceneAsync runs it during the next frame and then marks the operation done.
    /// </summary>
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
        private static readonly HashSet<string> _loaded = new HashSet<string>();
        private static readonly List<(string name, AsyncOperation op)> _pending = new List<(string, AsyncOperation)>();

        /// <summary>Host: the builder that creates the objects of the named scene.</summary>
        public static void RegisterScene(string name, Action build)
        {
            _builders[name] = build;
        }

        public static Scene GetSceneByName(string name)
        {
            return new Scene(_loaded.Contains(name));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!_builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = new AsyncOperation();
            _pending.Add((sceneName, op));
            return op;
        }

        internal static void ProcessPendingLoads()
        {
            var batch = _pending.ToArray();
            _pending.Clear();
            foreach (var (name, op) in batch)
            {
                _builders[name]();
                _loaded.Add(name);
                op.isDone = true;
            }
        }

        internal static void ClearLoaded()
        {
            _loaded.Clear();
            _pending.Clear();
        }
    }
}
