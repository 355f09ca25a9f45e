// Part of the stand-in for the Unity engine: runs a script in the editor too (nothing here).
using System;

namespace UnityEngine
{
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
