// Stand-in for Unity's UnityEngine.SceneManagement: a scene is a builder the host registered under a name
// (EngineHost.RegisterScene). Loading destroys the root objects not kept by DontDestroyOnLoad, then runs the builder.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => EngineHost.activeScene;
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(EngineHost.scenes[sceneBuildIndex]);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => EngineHost.LoadScene(sceneName, mode == LoadSceneMode.Additive, null);
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { progress = 0.9f };
            EngineHost.LoadScene(sceneName, false, op);
            return op;
        }
    }
}
