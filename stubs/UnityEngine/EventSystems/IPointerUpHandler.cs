// Part of the Unity engine stand-in: IPointerUpHandler, receives pointer up events from ExecuteEvents.
namespace UnityEngine.EventSystems
{
    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
