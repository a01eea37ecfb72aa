// Part of the Unity engine stand-in: Scene, the name of a loaded scene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }
}
