// Part of the stand-in for the Unity engine: the screen, a portrait phone's in pixels.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width
        {
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }
    }
}
