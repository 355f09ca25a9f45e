using System.Collections.Generic;
using Sticky.Utils.Ads;
using Sticky.Utils.Services;
using Sticky.Utils.Users;

namespace Game
{
    /// <summary>
    /// AdMob serves the game's zones: rewarded videos for the gachapon and the coin doubler, an
    /// interstitial after the result screen and the main menu's banner. The unit IDs are AdMob's
    /// sample units. The user service, which the requests' targeting reads, is the game's Weave
    /// user service.
    /// </summary>
    public class AdServiceFactory : IServiceFactory<AdService>
    {
        private const string BACKGROUND_COLOR_HEX = "#000000";

        public AdService Construct(IServiceLocator serviceLocator)
        {
            IUserService userService = serviceLocator.Get<IUserService>();

            Dictionary<string, string> rewardedZones = new Dictionary<string, string> {
                { AdZones.GACHAPON, "ca-app-pub-3940256099942544/5224354917" },
                { AdZones.COIN_DOUBLER, "ca-app-pub-3940256099942544/5224354917" }
            };
            Dictionary<string, string> interstitialZones = new Dictionary<string, string> {
                { AdZones.POST_RESULT_SCREEN, "ca-app-pub-3940256099942544/1033173712" }
            };
            Dictionary<string, string> bannerZones = new Dictionary<string, string> {
                { AdZones.MAIN_MENU_BANNER, "ca-app-pub-3940256099942544/6300978111" }
            };

            List<IInterstitialProvider> interstitialProviders = new List<IInterstitialProvider> {
                new AdMobRewardBasedVideoAdProvider(string.Empty, BACKGROUND_COLOR_HEX, userService, rewardedZones, false),
                new AdMobInterstitialAdProvider(string.Empty, BACKGROUND_COLOR_HEX, userService, interstitialZones, false)
            };

            return new AdService(interstitialProviders, new AdMobBannerAdProvider(string.Empty, BACKGROUND_COLOR_HEX, userService, bannerZones, false));
        }
    }
}
