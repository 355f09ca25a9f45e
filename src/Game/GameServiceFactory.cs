/*
 * Builds the run's game service; constructing it hooks its Update onto the Unity callback
 * service's update event.
 */
using Sticky.Utils;
using Sticky.Utils.Services;

namespace Game
{
    public class GameServiceFactory : IServiceFactory<GameService>
    {
        public GameService Construct(IServiceLocator serviceLocator)
        {
            return new GameService(serviceLocator.Get<GlobalEvents>(), serviceLocator.Get<UnityCallbackService>());
        }
    }
}
