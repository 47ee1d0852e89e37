// Stand-in for Unity (not the engine): scenes are made by the start's builders, one for each build index.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation
    {
        internal int sceneIndex;
        public bool allowSceneActivation = true;
        public bool isDone { get; internal set; }
        public float progress { get { return isDone ? 1 : 0.9f; } }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static int active = -1;

        public static void SetBuilder(int buildIndex, Action builder) { builders[buildIndex] = builder; }
        public static Scene GetActiveScene() { return new Scene { buildIndex = active }; }

        // the first scene, loaded by the start at once
        public static void LoadScene(int buildIndex)
        {
            active = buildIndex;
            Engine.LoadScene(builders[buildIndex]);
        }
        public static AsyncOperation LoadSceneAsync(int buildIndex)
        {
            AsyncOperation op = new AsyncOperation { sceneIndex = buildIndex };
            loads.Add(op);
            return op;
        }
        // at the start of a frame: a load that may activate replaces the scene
        internal static void Activate()
        {
            AsyncOperation op = loads.Find(l => l.allowSceneActivation);
            if (op == null)
                return;
            loads.Remove(op);
            op.isDone = true;
            LoadScene(op.sceneIndex);
        }
    }
}
