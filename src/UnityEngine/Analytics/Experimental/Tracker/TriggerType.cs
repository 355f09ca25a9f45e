namespace UnityEngine.Analytics.Experimental.Tracker
{
    /// <summary>
    /// A TriggerType defines the initiating event for monitoring a particular behavior, expressed as a TrackableProperty. 
    /// </summary>
    public enum TriggerType {
        /// <summary>
        /// Triggered during a standard Unity application lifecycle event, like Awake, Start, OnEnable, etc.
        /// </summary>
        Lifecycle,
        /// <summary>
        /// Triggered by a Tracker method invoked outside the TrackedObjectReference.
        /// </summary>
        External,
        /// <summary>
        /// Invoke on a repeating interval.
        /// </summary>
        Timer,
        /// <summary>
        /// Triggered when a function exposed on the Dispatcher returns a value, typically to denote successful completion.
        /// </summary>
        ExposedMethod
    }
}
