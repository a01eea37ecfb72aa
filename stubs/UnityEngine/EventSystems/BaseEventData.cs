// Part of the Unity engine stand-in: BaseEventData, the data an event is sent with.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }
}
