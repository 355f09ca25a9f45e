/*
 * Builds the game popup service around the locator's PopupService, which shows every popup it
 * tracks.
 */
using Sticky.Utils.Flow;
using Sticky.Utils.Services;

namespace Game
{
    public class GamePopupServiceFactory : IServiceFactory<GamePopupService>
    {
        public GamePopupService Construct(IServiceLocator serviceLocator)
        {
            return new GamePopupService(serviceLocator.Get<PopupService>());
        }
    }
}
