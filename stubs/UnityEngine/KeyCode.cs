// Part of the stand-in for the Unity engine: the keys the game's scripts ask about, with Unity's values.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Tab = 9,
        Escape = 27,
    }
}
