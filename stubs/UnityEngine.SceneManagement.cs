// Stand-in for Unity's scene manager: one scene, whose roots are the parentless GameObjects that
// are not prefabs.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public GameObject[] GetRootGameObjects() => SceneManager.roots.ToArray();
    }

    public static class SceneManager
    {
        internal static List<GameObject> roots = new List<GameObject>();
        public static int sceneCount => 1;
        public static Scene GetSceneAt(int index) => new Scene();
    }
}
