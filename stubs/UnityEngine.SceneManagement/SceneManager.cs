// Stand-in for Unity's UnityEngine.SceneManagement: scenes load at the end of the frame; the host lays them out on sceneLoaded.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded { get { return name != null; } }
    }

    public static class SceneManager
    {
        private static string sm_active = "";

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            Scene s = new Scene();
            s.name = sm_active;
            return s;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.sm_pendingScene = sceneName;
            Engine.sm_pendingSceneOp = op;
            return op;
        }

        public static void LoadScene(string sceneName)
        {
            LoadSceneAsync(sceneName);
        }

        internal static void Loaded(string sceneName)
        {
            sm_active = sceneName;
            Scene s = new Scene();
            s.name = sceneName;
            UnityAction<Scene, LoadSceneMode> handler = sceneLoaded;
            if (handler != null)
            {
                Engine.Guard(() => handler(s, LoadSceneMode.Single));
            }
        }

        internal static void Reset()
        {
            sm_active = "";
            sceneLoaded = null;
        }
    }
}
