using Sticky.Utils;

namespace Game
{
    /// <summary>
    /// Raised when the onboarding's boost pickup ends and the game goes on at its own speed.
    /// </summary>
    public class OnboardingBoostPickupEndedEvent : IEvent
    {
    }
}
