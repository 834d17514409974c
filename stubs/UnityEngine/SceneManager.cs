// Stand-in for Unity's SceneManager and Scene (UnityEngine.SceneManagement): loads a scene of the host's
// table at the end of the frame (async: over the next frame or two).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.sceneName, buildIndex = Engine.SceneIndex(Engine.sceneName) };
        }

        public static void LoadScene(string sceneName) { Engine.QueueLoad(sceneName, false, false); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(Engine.BuildOrder[sceneBuildIndex]); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.QueueLoad(sceneName, false, true); }
    }
}
