/*
 * Counts trampoline uses: each TrampolineUsedEvent adds 1 to "Trampolines_Used" under both the
 * session and the total score type; StatsTrackerService clears only the session value.
 */
using Sticky.Utils;
using Sticky.Utils.Tracking;
using UnityEngine;

namespace Game
{
    public class TrampolineUsedGameTracker : TrackGameEvent<TrampolineUsedEvent>
    {
        public TrampolineUsedGameTracker(GlobalEvents globalEvents, StatLogger statLogger) : base(globalEvents, statLogger)
        {
        }

        protected override void ProcessEvent(TrampolineUsedEvent trackedEvent)
        {           
            statLogger.Log("Trampolines_Used", "SessionScoreType", 1f);
            statLogger.Log("Trampolines_Used", "TotalScoreType", 1f);
        }
    }
}
