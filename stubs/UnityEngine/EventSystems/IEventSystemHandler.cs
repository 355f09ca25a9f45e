// Part of the stand-in for the Unity engine: the base of the interfaces that the event system sends to.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }
}
