// Stand-in for the Unity engine's scene loading (UnityEngine.SceneManagement), not Unity itself. There are no scene
// files: the host registers a builder for each scene name, and loading a scene runs it.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static readonly Dictionary<string, Func<GameObject[]>> builders = new Dictionary<string, Func<GameObject[]>>();
        internal static List<GameObject> roots = new List<GameObject>();

        // The current scene's objects go; static fields live on.
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject g in roots.ToArray()) Object.Destroy(g);
            roots = new List<GameObject>(builders[sceneName]());
        }

        // Every object of the loaded scene, in drawing order (parents before children, siblings in order).
        public static IEnumerable<GameObject> Objects()
        {
            var stack = new Stack<Transform>();
            for (int i = roots.Count - 1; i >= 0; i--) stack.Push(roots[i].transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                yield return t.gameObject;
                for (int i = t.childCount - 1; i >= 0; i--) stack.Push(t.GetChild(i));
            }
        }
    }
}
