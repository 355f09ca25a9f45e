// Part of the stand-in for the Unity engine: a component that gets OnPointerDown when the pointer
// goes down on its GameObject (see HostPointer).
namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
