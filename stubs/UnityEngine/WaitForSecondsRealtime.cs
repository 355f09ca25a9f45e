// Part of the stand-in for the Unity engine: a coroutine waits this many seconds of unscaled time.
namespace UnityEngine
{
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime;
        private float end = -1f;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public override bool keepWaiting
        {
            get
            {
                if (end < 0f)
                {
                    end = Time.realtimeSinceStartup + waitTime;
                }
                return Time.realtimeSinceStartup < end;
            }
        }
    }
}
