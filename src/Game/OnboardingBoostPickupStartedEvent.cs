using Sticky.Utils;

namespace Game
{
    /// <summary>
    /// Raised when the onboarding's boost pickup starts: the game slows down while the player is shown the boost.
    /// </summary>
    public class OnboardingBoostPickupStartedEvent : IEvent
    {
    }
}
