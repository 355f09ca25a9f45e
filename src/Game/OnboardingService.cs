/*
 * Reads and writes the onboarding step as an int in a data packet handed in by its factory, saving
 * the packet after each change of step.
 */
using Sticky.Utils.Data;
using Sticky.Utils.Services;

namespace Game
{
    /// <summary>
    /// Keeps the player's onboarding step in the saved data, so it carries over restarts.
    /// </summary>
    public class OnboardingService : IService
    {
        private const string STEP_KEY = "step";

        private readonly LocalDataManager localDataManager;
        private readonly DataPacket onboardingData;

        public OnboardingService(LocalDataManager localDataManager, DataPacket onboardingData)
        {
            this.localDataManager = localDataManager;
            this.onboardingData = onboardingData;
        }

        public OnboardingStep GetCurrentStep()
        {
            // A player with no saved step gets FirstRun, the enum's first value.
            return (OnboardingStep)onboardingData.GetInt(STEP_KEY, (int)OnboardingStep.FirstRun);
        }

        public void SetStep(OnboardingStep step)
        {
            // Saving at once keeps the new step even if the game closes right after;
            // SetOnboardingStepAction calls this when its state becomes current.
            onboardingData.Set(STEP_KEY, (int)step);
            localDataManager.Save(onboardingData);
        }
    }
}
