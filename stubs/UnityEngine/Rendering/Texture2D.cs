// Part of the Unity engine stand-in: Texture2D, a plain data holder (loadable as a JSON asset).
namespace UnityEngine
{
    public class Texture2D : Object
    {
    }
}
