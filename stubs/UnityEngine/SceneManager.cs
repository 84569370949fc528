// Stand-in for Unity's UnityEngine.SceneManagement (engine not available here).
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get { return Engine.SceneIndex(name); } }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Engine.ActiveScene }; }

        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Engine.RequestLoad(name, mode == LoadSceneMode.Additive);
        }

        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            return Engine.RequestLoadAsync(name, mode == LoadSceneMode.Additive);
        }
    }
}
