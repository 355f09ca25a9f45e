// Part of the stand-in for the Unity engine: marks a private field that Unity serializes. As in Unity,
// it may stand on any member; only on a field does it mean anything.
using System;

namespace UnityEngine
{
    public sealed class SerializeField : Attribute
    {
    }
}
