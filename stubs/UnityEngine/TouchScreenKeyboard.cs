// Part of the stand-in for the Unity engine: the on-screen keyboard, which is never shown here.
namespace UnityEngine
{
    public class TouchScreenKeyboard
    {
        public static bool visible
        {
            get { return false; }
        }
    }
}
