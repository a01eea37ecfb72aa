// Part of the Unity engine stand-in: Text, a UI label holder.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        public string text = "";
    }
}
