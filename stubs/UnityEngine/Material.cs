// Part of the stand-in for the Unity engine: a material; nothing is drawn with it.
namespace UnityEngine
{
    public class Material : Object
    {
    }
}
