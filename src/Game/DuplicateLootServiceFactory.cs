/*
 * Builds a DuplicateLootService for a service locator, passing in the RuleService that the locator
 * returns for its rule lookups.
 */
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;

namespace Game
{
	public class DuplicateLootServiceFactory : IServiceFactory<DuplicateLootService>
	{
		public DuplicateLootService Construct(IServiceLocator serviceLocator)
		{
			return new DuplicateLootService(serviceLocator.Get<RuleService>());
		}
	}
}
