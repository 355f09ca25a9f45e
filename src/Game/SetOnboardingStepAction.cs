using Sticky.Utils.NodeCore;
using Sticky.Utils.Services;
using UnityEngine;

namespace Game
{
    /// <summary>Moves the onboarding to the given step when its state becomes current</summary>
    public class SetOnboardingStepAction : Action
    {
        /// <summary>The step the onboarding moves to</summary>
        [SerializeField]
        private OnboardingStep step;

        public override void OnActivate()
        {
            GlobalServiceLocator.Instance.Get<OnboardingService>().SetStep(step);
        }
    }
}
