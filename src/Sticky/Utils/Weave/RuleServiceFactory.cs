/*
 * Builds the RuleService from the locator's WeaveRequestService and LocalDataManager.
 */
using Sticky.Utils.Data;
using Sticky.Utils.Services;

namespace Sticky.Utils.Weave
{
	public class RuleServiceFactory : IServiceFactory<RuleService>
	{
		public RuleService Construct(IServiceLocator serviceLocator)
		{
			return new RuleService(serviceLocator.Get<WeaveRequestService>(), serviceLocator.Get<LocalDataManager>());
		}
	}
}
