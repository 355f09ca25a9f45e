/*
 * When its scope stops, submits this session's stat for every tournament to that tournament's
 * active leaderboard. The stat is chosen by the tournament's objective: coins picked up, height
 * reached, enemies killed, or kills of the tournament's enemy type. Values are read from the
 * StatLogger and rounded to integers. Objectives not listed submit nothing.
 */
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Flow;
using Sticky.Utils.Score;
using Sticky.Utils.Tracking;
using Sticky.Utils.Weave;
using UnityEngine;

namespace Game
{
    public class TournamentSubmitScopedService : BasicScopedService
    {
        private TournamentService tournamentService;
        private ScoreService scoreService;
        private StatLogger statLogger;

        public TournamentSubmitScopedService(ScoreService scoreService, TournamentService tournamentService, StatLogger statLogger)
        {
            this.scoreService = scoreService;
            this.tournamentService = tournamentService;
            this.statLogger = statLogger;
        }

        public override void Stop()
        {
            base.Stop();

            // base.Stop runs first, then stats are read. Each tournament is handled independently.
            foreach(Tournament tournament in tournamentService.Tournaments)
            {
                string objective = tournament.GetObjective();
                switch(objective)
                {
                    case "MostCoinsDuringTourney":
                        // Mathf.RoundToInt sends halves to the even integer, so 12.5 becomes 12
                        // and 13.5 becomes 14.
                        SubmitTournamentProgress(tournament, Mathf.RoundToInt(statLogger.GetStat("CoinsPickedUp", "SessionScoreType")));
                        break;
                    case "MostHeightDuringTourney":
                        SubmitTournamentProgress(tournament, Mathf.RoundToInt(statLogger.GetStat("Height_Reachted", "SessionScoreType")));
                        break;
                    case "MostKillsDuringTourney":
                        SubmitTournamentProgress(tournament, Mathf.RoundToInt(statLogger.GetStat("Enemies_Killed", "SessionScoreType")));
                        break;
                    case "MostKillsEnemyXDuringTourney":
                        // The enemy type's string form is the stat key within the
                        // SessionEnemyTypesKilled group.
                        SubmitTournamentProgress(tournament, Mathf.RoundToInt(statLogger.GetStat(tournament.GetEnemyType().ToString(), "SessionEnemyTypesKilled")));
                        break;
                }
            }
        }

        private void SubmitTournamentProgress(Tournament tournament, int score)
        {
            // Skips tournaments with no active leaderboard, and zero scores, so a session with
            // none of the stat sends nothing. The submit result is ignored.
            if(tournament != null
                && tournament.ActiveLeaderboard != null
                && score != 0)
            {
                scoreService.SubmitScore(tournament.ActiveLeaderboard.LeaderboardID, score, delegate (bool success, Error error, UserScore returnScore)
                {
                });
            }
        }
    }
}
