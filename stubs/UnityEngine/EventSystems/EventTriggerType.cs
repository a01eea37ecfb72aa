// Part of the Unity engine stand-in: EventTriggerType (Unity's values of the pointer events handled here).
namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerDown = 2,
        PointerUp = 3,
        PointerClick = 4,
    }
}
