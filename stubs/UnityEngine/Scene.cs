// Stand-in for UnityEngine.SceneManagement and AsyncOperation: a scene name stands for the prefab Scenes/<name>;
// loading replaces the scene roots with that prefab's children at the end of the frame.
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static string pending;
        internal static AsyncOperation pendingOp;

        public static void LoadScene(string sceneName) { pending = sceneName; pendingOp = null; }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            pending = sceneName;
            return pendingOp = new AsyncOperation();
        }

        // Runs at the end of every frame: async progress rises to 0.9 over three frames, and the load happens once allowed.
        internal static void EndOfFrame()
        {
            if (pending == null) return;
            var op = pendingOp;
            if (op != null)
            {
                op.progress = System.Math.Min(0.9f, op.progress + 0.3f);
                if (op.progress < 0.9f || !op.allowSceneActivation) return;
            }
            string name = pending;
            pending = null; pendingOp = null;
            var scene = Prefab.Template("Scenes/" + name);
            if (scene == null) { Debug.Log("Scene '" + name + "' couldn't be loaded: no Scenes/" + name + ".prefab"); return; }
            foreach (var go in Engine.roots.ToList()) Life.DestroyNow(go);
            Prefab.LoadScene(scene);
            if (op != null) { op.progress = 1f; op.isDone = true; }
        }
    }
}
