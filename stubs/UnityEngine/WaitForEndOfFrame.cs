// Part of the stand-in for the Unity engine: a coroutine resumes in the next frame.
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
