// Part of the stand-in for the Unity engine: a UI text; holds its string, draws nothing.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public string text { get; set; } = string.Empty;
    }
}
