// Stand-in for Unity's SceneManagement: scenes registered by build index, loaded at the end of the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    public class AsyncOperation { }

    public static class SceneManager
    {
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static int? pending;
        static Scene active = new Scene { buildIndex = -1 };

        // The build settings: the start registers each scene's builder by its build index.
        public static void Register(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);

        public static Scene GetActiveScene() => active;

        public static void LoadScene(int sceneBuildIndex)
        {
            if (!scenes.ContainsKey(sceneBuildIndex)) throw new ArgumentException($"Scene with build index {sceneBuildIndex} is not in the build settings.");
            pending = sceneBuildIndex;
        }

        // The loaded scene is replaced as a whole, so only a scene other than the one replacing it is unloaded.
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            if (sceneBuildIndex == pending || sceneBuildIndex != active.buildIndex) return null;
            EngineLoop.DestroyAll();
            active = new Scene { buildIndex = -1 };
            return new AsyncOperation();
        }

        internal static void Step()
        {
            if (pending is not int index) return;
            pending = null;
            EngineLoop.DestroyAll();
            active = new Scene { buildIndex = index, name = scenes[index].name };
            scenes[index].build();
        }
    }
}
