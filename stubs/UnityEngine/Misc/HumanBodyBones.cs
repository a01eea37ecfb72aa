// Part of the Unity engine stand-in: HumanBodyBones (Unity's values for the bones the game asks for).
namespace UnityEngine
{
    public enum HumanBodyBones
    {
        Hips = 0,
        Spine = 7,
        Head = 10,
    }
}
