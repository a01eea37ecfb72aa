// Part of the Unity engine stand-in: Texture2D, a plain data holder (loadable as a JSON asset).
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
}
