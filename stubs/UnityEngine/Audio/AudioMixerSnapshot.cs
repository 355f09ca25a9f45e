// Part of the stand-in for the Unity engine: a snapshot of mixer settings; nothing is heard, so a
// transition to it changes nothing.
namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        public void TransitionTo(float timeToReach)
        {
        }
    }
}
