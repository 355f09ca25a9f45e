/*
 * Builds the slot unlock service for the locator, passing it the tournament service and tournament
 * helper that the locator gives.
 */
using Sticky.Utils.Services;
using Sticky.Utils.Services.Internal;
using Sticky.Utils.Weave;

namespace Game
{
	public class TournamentSlotUnlockServiceFactory : IServiceFactory<TournamentSlotUnlockService>
	{
		public TournamentSlotUnlockService Construct(IServiceLocator serviceLocator)
		{
			return new TournamentSlotUnlockService(serviceLocator.Get<TournamentService>(), serviceLocator.Get<TournamentHelper>());
		}
	}
}
