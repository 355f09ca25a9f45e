// Part of the stand-in for the Unity engine: a sound asset; nothing is played. Its length in seconds is
// 0 unless its asset says otherwise.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }
}
