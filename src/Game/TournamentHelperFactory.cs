using Sticky.Utils.Services;
using Sticky.Utils.Services.Internal;
using Sticky.Utils.Weave;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Builds the helper from the locator and the progress levels of the "ProgressConfig" asset.
	/// </summary>
	public class TournamentHelperFactory : IServiceFactory<TournamentHelper>
	{
		public TournamentHelper Construct(IServiceLocator serviceLocator)
		{
			return new TournamentHelper(serviceLocator.Get<TournamentService>(), serviceLocator.Get<ConfigDataObjectives>(), serviceLocator.Get<ConfigDataTournaments>(), serviceLocator.Get<IRewardService>(), serviceLocator.Get<RuleService>(), serviceLocator.Get<ProgressionService>(), Resources.Load<ProgressConfig>("ProgressConfig").ProgressLevels);
		}
	}
}
