/*
 * Pairs a device index with that device's connected state.
 */
using UnityEngine;

namespace Sticky.Utils.VR
{
    public struct Device
    {
        public uint index;
        public bool connected;
    }


}
