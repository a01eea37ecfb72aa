// Part of the Unity engine stand-in: EventSystem; current is the last one enabled (null when there is none).
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        void OnEnable() { current = this; }
        void OnDisable() { if (current == this) current = null; }
    }
}
