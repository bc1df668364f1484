// Plain stand-in for UnityEngine.SceneManagement, written for this project: scenes are the builders given to EngineHost.AddScene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene
        {
            name = EngineHost.sceneIndex < 0 ? "" : EngineHost.scenes[EngineHost.sceneIndex].name,
        };
        static int Index(string name) => EngineHost.scenes.FindIndex(s => s.name == name);
        public static void LoadScene(int sceneBuildIndex) => EngineHost.Load(sceneBuildIndex, null);
        /// <summary>
        /// An unknown name becomes index -1, so the logged error cites -1, whereas Unity's error
        /// names the scene.
        /// </summary>
        public static void LoadScene(string sceneName) => LoadScene(Index(sceneName));
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var op = new AsyncOperation();
            EngineHost.Load(sceneBuildIndex, op);
            return op;
        }
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(Index(sceneName));
    }
}
