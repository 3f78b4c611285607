// Stand-in for the Unity engine (headless): scene loading by build index. The scenes themselves
// are builders that the start registers with Engine.RegisterScene.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Asked during a frame, the load happens at the frame's end.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.LoadScene(sceneBuildIndex);
        }
    }
}
