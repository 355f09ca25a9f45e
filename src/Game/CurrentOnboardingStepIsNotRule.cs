using Sticky.Utils;
using Sticky.Utils.NodeCore;
using Sticky.Utils.Services;
using UnityEngine;

namespace Game
{
    /// <summary>Valid if the current step is not the same as the other</summary>
    public class CurrentOnboardingStepIsNotRule : Rule
    {
        /// <summary>The step that should not be current</summary>
        [SerializeField]
        private OnboardingStep desiredStep;

        /// <summary>
        /// Compares against the step from the onboarding service each time it is read, so the
        /// result follows step changes.
        /// </summary>
        public override bool Valid
        {
            get { return GlobalServiceLocator.Instance.Get<OnboardingService>().GetCurrentStep() != desiredStep; }
        }

        public override string DisplayName
        {
            get { return "Current step != " + desiredStep; }
        }
    }
}
