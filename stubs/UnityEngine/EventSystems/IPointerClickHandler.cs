// Part of the stand-in for the Unity engine: a component that gets OnPointerClick when its GameObject
// is clicked (see HostPointer).
namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
