/*
 * Builds the JoinTournamentService from the locator's services, handing it the WeaveLoginService
 * as the login it checks before a tournament's entry fee is paid.
 */
using Sticky.Utils.Services;
using Sticky.Utils.Services.Internal;
using Sticky.Utils.Weave;

namespace Game
{
	public class JoinTournamentServiceFactory : IServiceFactory<JoinTournamentService>
	{
		public JoinTournamentService Construct(IServiceLocator serviceLocator)
		{
			return new JoinTournamentService(serviceLocator.Get<TournamentService>(), serviceLocator.Get<WeaveLoginService>(), serviceLocator.Get<PayEntryFeeFromInventoryService>());
		}
	}
}
