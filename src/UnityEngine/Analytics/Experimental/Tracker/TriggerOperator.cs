namespace UnityEngine.Analytics.Experimental.Tracker
{
    /// <summary>
    /// TriggerOperator defines criteria for the comparison of an arguments supplied to a trigger method.
    /// </summary>
    /// <seealso cref="TriggerType"/>
    /// <seealso cref="TrackableTrigger"/>
    public enum TriggerOperator
    {
        /// <summary>
        /// Implicit values run from Equals = 0 to IsBetweenOrEqualTo = 7; reordering the members
        /// changes any stored values.
        /// </summary>
        Equals,
        DoesNotEqual,
        IsGreaterThan,
        IsGreaterThanOrEqualTo,
        IsLessThan,
        IsLessThanOrEqualTo,
        IsBetween,
        IsBetweenOrEqualTo
    }
}
