// Stand-in for UnityEngine.SceneManagement (Unity is not on these machines): scenes are not written,
// so loading one clears the scene, keeps what DontDestroyOnLoad marked and records the name.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The last scene loaded, for the host to read.
        /// </summary>
        public static string loadedScene { get; internal set; }

        public static void LoadScene(string sceneName)
        {
            loadedScene = sceneName;
            foreach (GameObject gameObject in Host.SceneObjects().Where(o => o.transform.parent == null && !o.keptOnLoad))
            {
                Object.Destroy(gameObject);
            }
        }
    }
}
