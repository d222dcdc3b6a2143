// Stand-in for the Unity engine's SceneManager (UnityEngine.SceneManagement): scenes are built by
// code the host registers under a name; a load runs at the end of the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        static string s_pendingScene;
        static AsyncOperation s_pendingOperation;

        // Host: the name of the last scene loaded.
        public static string ActiveSceneName { get; set; } = string.Empty;

        // Host: the code that creates the objects of a scene.
        public static void RegisterSceneBuilder(string name, Action build) => s_builders[name] = build;

        // At the end of the frame every object not kept by DontDestroyOnLoad is destroyed, then
        // the scene's builder runs (no builder: the scene stays empty). A later call replaces an
        // earlier one made in the same frame.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            s_pendingScene = sceneName;
            s_pendingOperation = new AsyncOperation();
            return s_pendingOperation;
        }

        internal static void RunPendingLoad()
        {
            if (s_pendingScene == null)
            {
                return;
            }
            string sceneName = s_pendingScene;
            AsyncOperation operation = s_pendingOperation;
            s_pendingScene = null;
            s_pendingOperation = null;

            foreach (GameObject go in EngineLoop.s_objects.ToArray())
            {
                if (Object.IsAlive(go) && go.transform.parent == null && !go.m_keepOnLoad)
                {
                    EngineLoop.DestroyNow(go);
                }
            }
            ActiveSceneName = sceneName;
            if (s_builders.TryGetValue(sceneName, out Action build) && build != null)
            {
                build();
            }
            operation.isDone = true;
        }

        internal static void ResetState()
        {
            s_pendingScene = null;
            s_pendingOperation = null;
            ActiveSceneName = string.Empty;
        }
    }
}
