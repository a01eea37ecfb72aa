// Part of the Unity engine stand-in: Texture, a plain data holder.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width;
        public int height;
    }
}
