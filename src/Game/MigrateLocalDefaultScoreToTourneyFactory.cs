/*
 * Moves a score saved on the offline default leaderboard onto the default tournament's leaderboard
 * once tournaments are retrieved. The factory takes the tournament and score services from the
 * locator. The service subscribes in its constructor. On each retrieval event it finds the
 * DefaultTournament that has an active or available leaderboard. If an offline score is set and
 * higher than the local score on that leaderboard, it submits it there and resets the offline
 * score.
 */
using Sticky.Utils;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Injection;
using Sticky.Utils.Score;
using UnityEngine;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;

namespace Game
{
    public class MigrateLocalDefaultScoreToTourneyFactory : IServiceFactory<MigrateLocalDefaultScoreToTourney>
    {
        public MigrateLocalDefaultScoreToTourney Construct(IServiceLocator serviceLocator)
        {
            TournamentService tournamentService = serviceLocator.Get<TournamentService>();
            ScoreService scoreService = serviceLocator.Get<ScoreService>();

            return new MigrateLocalDefaultScoreToTourney(tournamentService, scoreService);
        }
    }

    public class MigrateLocalDefaultScoreToTourney : IService
    {
        private TournamentService tournamentService;
        private ScoreService scoreService;

        public MigrateLocalDefaultScoreToTourney(TournamentService tournamentService, ScoreService scoreService)
        {
            this.tournamentService = tournamentService;
            this.scoreService = scoreService;

            // Every later retrieval event runs the migration check again.
            tournamentService.TournamentsRetrievedEvent += OnTournamentsRetrievedEvent;
        }

        /// <summary>
        /// Runs whether or not the retrieval succeeded, using tournamentService.Tournaments as they
        /// stand.
        /// </summary>
        private void OnTournamentsRetrievedEvent(bool success, Error error)
        {
            foreach (Tournament tournament in tournamentService.Tournaments)
            {
                if (tournament.ID == "DefaultTournament" && tournament.ActiveOrAvailableLeaderboard != null)
                {
                    // -1 means no offline score. For example, offline 500 against a
                    // tournament-local 300 submits 500, while offline 200 against 300 leaves both
                    // untouched.
                    if (scoreService.GetLocalScore("OfflineDefaultLeaderboard") != -1 &&
                        scoreService.GetLocalScore("OfflineDefaultLeaderboard") > scoreService.GetLocalScore(tournament.ActiveOrAvailableLeaderboard.LeaderboardID))
                    {
                        scoreService.SubmitScore(tournament.ActiveOrAvailableLeaderboard.LeaderboardID, scoreService.GetLocalScore("OfflineDefaultLeaderboard"), delegate (bool scoreSubmitSuccess, Error scoreSubmitError, UserScore returnScore)
                        {
                        });

                        // Reset straight after the submit call, without waiting for its result.
                        scoreService.ResetLocalScore("OfflineDefaultLeaderboard");
                    }

                    // Stops at the first matching default tournament, whether or not a score was
                    // moved.
                    break;
                }
            }
        }
    }
}
