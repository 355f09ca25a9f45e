// Part of the stand-in for the Unity engine: a text file in Resources (Resources.Load<TextAsset>
// reads PATH.json as text, as Unity reads a .json file there).
namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }
}
