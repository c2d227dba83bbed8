// Stand-in for Unity's UnityEngine.SceneManagement: scenes load at the end of the frame; the host lays them out on sceneLoaded.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// Unlike Unity, nothing loads here: the name and operation go into Engine's single pending
        /// slot, and a later call overwrites that slot.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.sm_pendingScene = sceneName;
            Engine.sm_pendingSceneOp = op;
            return op;
        }

        internal static void Loaded(string sceneName)
        {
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
            sceneLoaded = null;
        }
    }
}
