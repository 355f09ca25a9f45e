// Part of the stand-in for the Unity engine: a legacy animation component. It has no clips, so Play
// plays nothing and it is never playing.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        public bool isPlaying
        {
            get { return false; }
        }

        public bool Play()
        {
            return false;
        }
    }
}
