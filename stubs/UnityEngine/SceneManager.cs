// Stand-in for the engine's scene loading: a scene is built by the builder the host registered for
// its name; the load happens at the end of the frame step, as in the engine.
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
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.ActiveScene };
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Engine.PendingScene = (sceneName, mode);
        }
    }
}
