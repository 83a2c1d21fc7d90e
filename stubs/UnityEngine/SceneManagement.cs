// Stand-in for the Unity engine (not the real engine): scenes. There are no scene files: loading a scene
// destroys the roots that are not kept with DontDestroyOnLoad and raises sceneLoaded, whose handlers in
// the game's own code build the scene's objects.
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static string active = string.Empty;
        static string pending;
        static AsyncOperation pendingAsync;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return new Scene { name = active };
        }

        /// <summary>The scene loads at the start of the next frame.</summary>
        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
        }

        /// <summary>Progress rises frame by frame to 0.9; the load completes once allowSceneActivation is true.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            pendingAsync = new AsyncOperation();
            pendingAsync.activate = () => Load(sceneName);
            return pendingAsync;
        }

        internal static void ProcessPending()
        {
            if (pending != null)
            {
                string name = pending;
                pending = null;
                Load(name);
            }
            AsyncOperation op = pendingAsync;
            if (op == null)
                return;
            op.progress = System.Math.Min(0.9f, op.progress + 0.3f);
            if (op.progress >= 0.9f && op.allowSceneActivation)
            {
                pendingAsync = null;
                op.activate();
                op.progress = 1f;
                op.isDone = true;
            }
        }

        internal static void Load(string sceneName)
        {
            foreach (GameObject go in Engine.LiveObjects().Where(g => g.transform.parent == null && !g.persistent).ToList())
                Engine.DestroyNow(go);
            active = sceneName;
            Debug.Log("Scene loaded: " + sceneName);
            if (sceneLoaded != null)
                sceneLoaded(GetActiveScene(), LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            active = string.Empty;
            pending = null;
            pendingAsync = null;
            sceneLoaded = null;
        }
    }
}
