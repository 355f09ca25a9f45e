// Part of the stand-in for the Unity engine: loading a scene. Scenes are not written here: loading one
// destroys the root GameObjects not kept with DontDestroyOnLoad, then asks the host (the program's
// start) to build the scene's objects.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Host: builds the objects of the scene of this name.</summary>
        public static Action<string> SceneBuilder;

        public static void LoadScene(string sceneName)
        {
            Debug.Log("LoadScene: " + sceneName);
            foreach (GameObject root in GameObject.All.Where(g => g.transform.parent == null && !g.keptOnLoad).ToArray())
            {
                Object.DestroyImmediate(root);
            }
            SceneBuilder?.Invoke(sceneName);
        }
    }
}
