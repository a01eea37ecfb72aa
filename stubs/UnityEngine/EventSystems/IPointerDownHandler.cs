// Part of the Unity engine stand-in: IPointerDownHandler, receives pointer down events from ExecuteEvents.
namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
