// Stand-in for the Unity engine's scene manager (UnityEngine.SceneManagement). Scenes are not stored:
// LoadScene destroys every object not kept by DontDestroyOnLoad, makes the scene active and raises
// sceneLoaded so the host builds the scene's objects. Called inside a frame, the load happens at the end of
// that frame; called between frames, at once. Build indices: 0 StartGame, 1 Lobby, 2 Room.
using System;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal Scene(int index) { buildIndex = index; }
        public int buildIndex { get; }
        public string name => buildIndex >= 0 && buildIndex < SceneManager.names.Length ? SceneManager.names[buildIndex] : null;
        public override string ToString() => name;
    }

    public static class SceneManager
    {
        internal static readonly string[] names = { "StartGame", "Lobby", "Room" };
        internal static Scene active = new Scene(0);
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => active;
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            int i = Array.IndexOf(names, sceneName);
            if (i < 0) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings"); return; }
            LoadScene(i, mode);
        }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= names.Length) { Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded"); return; }
            Engine.LoadScene(sceneBuildIndex, mode);
        }
        internal static void RaiseLoaded(Scene s, LoadSceneMode mode) => sceneLoaded?.Invoke(s, mode);
        /// <summary>Reset: StartGame active again, no sceneLoaded handlers.</summary>
        internal static void ResetState() { active = new Scene(0); sceneLoaded = null; }
    }
}
