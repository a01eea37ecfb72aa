// Part of the Unity engine stand-in: SceneManager. Loading a scene destroys every scene object (at the end of the frame,
// as Unity does) and records the scene as the active one; no scene content exists to load.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static Scene _active = new Scene { name = "" };

        public static Scene GetActiveScene() { return _active; }

        public static void LoadScene(string sceneName) { Load(new Scene { name = sceneName }); }

        static void Load(Scene scene)
        {
            foreach (var go in Engine.SceneObjects.ToArray())
                if (go && go.transform.parent == null) Object.Destroy(go);
            _active = scene;
            Debug.Log("LoadScene: " + scene.name);
        }
    }
}
