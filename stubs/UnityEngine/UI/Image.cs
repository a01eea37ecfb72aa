// Part of the Unity engine stand-in: Image, a UI sprite holder.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public Sprite sprite;
    }
}
