/*
 * Counts touches on platforms reported as unique: each UniquePlatformTouchedEvent logs 1 to
 * "UniquePlatform_Touched" for both session and total score types, with no filtering done by this
 * tracker itself.
 */
using Sticky.Utils;
using Sticky.Utils.Tracking;

namespace Game
{
    public class UniquePlatformTouchedGameTracker : TrackGameEvent<UniquePlatformTouchedEvent>
    {
        public UniquePlatformTouchedGameTracker(GlobalEvents globalEvents, StatLogger statLogger) : base (globalEvents, statLogger)
        {
        }

        protected override void ProcessEvent(UniquePlatformTouchedEvent trackedEvent)
        {
            statLogger.Log("UniquePlatform_Touched", "SessionScoreType", 1f);
            statLogger.Log("UniquePlatform_Touched", "TotalScoreType", 1f);
        }
    }
}
