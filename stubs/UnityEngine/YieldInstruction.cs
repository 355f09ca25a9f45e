// Part of the stand-in for the Unity engine: the base of what a coroutine may yield.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
