// Part of the stand-in for the Unity engine: a set of layers as bits. The game's own layer names live
// in its project settings, which are not here: Unity's built-in names keep their numbers, the layers
// the level's data names keep theirs (Ground 8, Wall 9; a mask in the data is 1 << layer), and each
// other name gets the next free user layer the first time it is asked for, so the scripts and the
// host agree on it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Ground", "Wall" };

        public int value;

        public static int NameToLayer(string layerName)
        {
            int layer = names.IndexOf(layerName);
            if (layer < 0 && names.Count < 32)
            {
                layer = names.Count;
                names.Add(layerName);
            }
            return layer;
        }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }
}
