// Part of the Unity engine stand-in: EventSystem.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
    }
}
