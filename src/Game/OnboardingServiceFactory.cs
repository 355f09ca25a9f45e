/*
 * Builds the OnboardingService on the "onboardingData" packet taken from the same LocalDataManager
 * the service later saves it through, so reads and saves share one packet.
 */
using Sticky.Utils.Data;
using Sticky.Utils.Services;

namespace Game
{
    public class OnboardingServiceFactory : IServiceFactory<OnboardingService>
    {
        public OnboardingService Construct(IServiceLocator serviceLocator)
        {
            LocalDataManager localDataManager = serviceLocator.Get<LocalDataManager>();

            return new OnboardingService(localDataManager, localDataManager.GetDataPacket("onboardingData"));
        }
    }
}
