// Part of the Unity engine stand-in: IPointerClickHandler, receives pointer click events from ExecuteEvents.
namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
