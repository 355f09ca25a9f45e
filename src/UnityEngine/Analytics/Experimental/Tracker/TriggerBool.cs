namespace UnityEngine.Analytics.Experimental.Tracker
{
    /// <summary>
    /// TriggerBool is used to aggregate a boolean expression into trackerDictionary.
    /// </summary>
    /// <seealso cref="TrackableTrigger"/>
    /// <seealso cref="TriggerOperator"/>
    public enum TriggerBool
    {
        /// <summary>
        /// true if all of the conditions evaluate true
        /// </summary>
        All,
        /// <summary>
        /// true if any of the conditions evaluate true
        /// </summary>
        Any,
        /// <summary>
        /// true if none of the conditions evaluate true
        /// </summary>
        None
    }
}
