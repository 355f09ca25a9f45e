/*
 * Creates TutorialSeenService with the locator's GlobalEvents, which it uses to broadcast tutorial
 * completion.
 */
using Sticky.Utils;
using Sticky.Utils.Services;

namespace Game
{
    public class TutorialSeenServiceFactory : IServiceFactory<TutorialSeenService>
    {
        public TutorialSeenService Construct(IServiceLocator serviceLocator)
        {
            GlobalEvents globalEvents = serviceLocator.Get<GlobalEvents>();

            return new TutorialSeenService(globalEvents);
        }
    }
}
