// Part of the Unity engine stand-in: IEventSystemHandler, the base of the event handler interfaces.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }
}
