// Part of the Unity engine stand-in: Sprite, a plain data holder (loadable as a JSON asset).
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}
