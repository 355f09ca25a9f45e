/*
 * Builds TournamentSubmitScopedService from the locator's score service, tournament service and
 * stat logger.
 */
using Sticky.Utils;
using Sticky.Utils.Injection;
using Sticky.Utils.Score;
using Sticky.Utils.Tracking;
using Sticky.Utils.Weave;
using UnityEngine;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Services;

namespace Game
{
    public class TournamentSubmitScopedServiceFactory : IServiceFactory<TournamentSubmitScopedService>
    {
        public TournamentSubmitScopedService Construct(IServiceLocator serviceLocator)
        {
            ScoreService scoreService = serviceLocator.Get<ScoreService>();
            TournamentService tournamentService = serviceLocator.Get<TournamentService>();
            StatLogger statLogger = serviceLocator.Get<StatLogger>();

            // The constructor takes the score service before the tournament service, matching the
            // order of the locals here.
            return new TournamentSubmitScopedService(scoreService, tournamentService, statLogger);
        }
    }
}
