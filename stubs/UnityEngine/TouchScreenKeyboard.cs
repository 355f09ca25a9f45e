// Part of the stand-in for the Unity engine: the on-screen keyboard, which is never shown here, so it
// covers no area of the screen.
namespace UnityEngine
{
    public class TouchScreenKeyboard
    {
        public static bool visible
        {
            get { return false; }
        }

        public static Rect area
        {
            get { return new Rect(0f, 0f, 0f, 0f); }
        }
    }
}
