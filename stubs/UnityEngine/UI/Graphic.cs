// Part of the Unity engine stand-in: Graphic, the base of the UI elements (nothing is drawn).
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }
}
