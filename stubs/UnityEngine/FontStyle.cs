// Part of the stand-in for the Unity engine: the style of a font.
namespace UnityEngine
{
    public enum FontStyle { Normal, Bold }
}
