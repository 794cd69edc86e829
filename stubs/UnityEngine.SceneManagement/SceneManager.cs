// Stand-in for UnityEngine.SceneManagement: scenes built by the host's registered builders.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    /// <summary>
    /// Has no IsValid here; a scene not found wraps null data, whose name is null and which reports
    /// not loaded.
    /// </summary>
    public struct Scene
    {
        private readonly SceneData Data;

        internal Scene(SceneData data) { Data = data; }

        public string name => Data?.Name;
        public bool isLoaded => Data != null && Data.IsLoaded;
        public int rootCount => Data != null ? Data.Roots.Count : 0;

        public GameObject[] GetRootGameObjects() => Data != null ? Data.Roots.ToArray() : new GameObject[0];

        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            if (Data != null) rootGameObjects.AddRange(Data.Roots);
        }
    }

    public static class SceneManager
    {
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Loads at the start of the next frame, as Unity does.</summary>
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.QueueLoad(sceneName, mode);

        public static Scene GetActiveScene() => new Scene(Engine.ActiveScene);

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData scene in Engine.LoadedScenes)
            {
                if (scene.Name == name || scene.Path == name) return new Scene(scene);
            }
            return new Scene(null);
        }

        internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode) => sceneLoaded?.Invoke(scene, mode);

        internal static void ClearHandlers()
        {
            sceneLoaded = null;
        }
    }
}
