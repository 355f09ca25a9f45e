// Part of the stand-in for the Unity engine: the namespace of Unity's assertions, which a script
// imports; none of them is called.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
