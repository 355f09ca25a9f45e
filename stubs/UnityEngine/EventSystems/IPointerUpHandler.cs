// Part of the stand-in for the Unity engine: a component that gets OnPointerUp when the pointer
// is released after going down on it (see HostPointer).
namespace UnityEngine.EventSystems
{
    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
