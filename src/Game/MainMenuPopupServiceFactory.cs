/*
 * Builds MainMenuPopupService from the service locator, loading the main-menu fader prefab from
 * Resources so the service can instantiate its own copy on each Start.
 */
using UnityEngine;
using Sticky.Utils.Services;
using Sticky.Utils.Flow;
using Sticky.Utils.Weave;
using Sticky.Utils;

namespace Game
{
    public class MainMenuPopupServiceFactory : IServiceFactory<MainMenuPopupService>
    {
        public MainMenuPopupService Construct(IServiceLocator serviceLocator)
        {
            // The asset is loaded once per constructed service. The service never shows this asset
            // directly, only copies made from it.
            GameObject mainMenuFaderPrefab = Resources.Load<GameObject>("UI/MainMenu/Main_Menu_Fader");

            // Arguments must follow the constructor's parameter order. The ad service type is
            // written fully qualified.
            return new MainMenuPopupService(serviceLocator.Get<InventoryService>(), 
                                            serviceLocator.Get<Sticky.Utils.Ads.AdService>(),
                                            serviceLocator.Get<IRewardService>(), 
                                            serviceLocator.Get<RuleService>(),
                                            serviceLocator.Get<TournamentEndedDataService>(), 
                                            serviceLocator.Get<PopupService>(),
                                            serviceLocator.Get<CoroutineService>(),
                                            serviceLocator.Get<ProgressionService>(), 
                                            mainMenuFaderPrefab,
                                            serviceLocator.Get<TotalTimePlayedTrackerService>());
        }
    }

}
