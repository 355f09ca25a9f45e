/*
 * Supplies the IAchievementServer service by returning the WeaveAchievementsServer from the
 * locator.
 */
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using Sticky.Utils.Server;

namespace Sticky.Utils.Weave{
	public class IAchievementServiceFactory : IServiceFactory<IAchievementServer>
    {
        public IAchievementServer Construct(IServiceLocator serviceLocator)
        {
			WeaveAchievementsServer weaveAchievementsServer = serviceLocator.Get<WeaveAchievementsServer>();

			return weaveAchievementsServer;
        }
    }
}
