// Part of the stand-in for the Unity engine: an audio mixer. Its asset is not here, so it answers
// each snapshot name with a snapshot of that name, the same one each time.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, AudioMixerSnapshot> snapshots = new Dictionary<string, AudioMixerSnapshot>();

        public AudioMixerSnapshot FindSnapshot(string name)
        {
            if (!snapshots.TryGetValue(name, out AudioMixerSnapshot snapshot))
            {
                snapshots[name] = snapshot = new AudioMixerSnapshot { name = name };
            }
            return snapshot;
        }
    }
}
