// Part of the stand-in for the Unity engine: a callback without arguments, as UnityEvent takes.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
