// Part of the stand-in for the Unity engine: a UI graphic that a mask could clip (nothing is clipped here).
namespace UnityEngine.UI
{
    public class MaskableGraphic : Graphic
    {
    }
}
