/*
 * Counts jumps: each PlayerJumpedEvent adds 1 to the "Times_Jumped" stat under both the total and
 * the session score type, once StatsTrackerService has the tracker listening.
 */
using Sticky.Utils;
using Sticky.Utils.Tracking;

namespace Game
{
    public class TimesJumpedGameTracker : TrackGameEvent<PlayerJumpedEvent>
    {
        public TimesJumpedGameTracker(GlobalEvents globalEvents, StatLogger statLogger) : base(globalEvents, statLogger)
        {

        }

        protected override void ProcessEvent(PlayerJumpedEvent trackedEvent)
        {
            statLogger.Log("Times_Jumped", "TotalScoreType", 1f);
            statLogger.Log("Times_Jumped", "SessionScoreType", 1f);
        }
    }
}
