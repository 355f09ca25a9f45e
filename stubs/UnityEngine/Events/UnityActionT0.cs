// Part of the stand-in for the Unity engine: a callback with one argument, as UnityEvent<T0> takes.
namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);
}
