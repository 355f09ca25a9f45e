// Part of the stand-in for the Unity engine: a sound asset; nothing is played.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }
}
