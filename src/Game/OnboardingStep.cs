namespace Game
{
    /// <summary>
    /// The steps of the onboarding, in order: the first runs, the first level-up, then done.
    /// </summary>
    public enum OnboardingStep
    {
        FirstRun,
        LevelUp,
        Finish
    }
}
