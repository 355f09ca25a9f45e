namespace UnityEngine.Analytics.Experimental.Tracker
{
    /// <summary>
    /// TriggerLifecycleEvent enumerates trigger types corresponding to common execution events in Unity applications.
    /// </summary>
    /// <seealso cref="TriggerType"/>
    public enum TriggerLifecycleEvent
    {
        /// <summary>
        /// Set the trigger type to None to prevent the trigger from listening to events.
        /// </summary>
        None,
        /// <summary>
        /// The Awake event is triggered when script's GameObject is initialized.
        /// </summary>
        Awake, 
        /// <summary>
        /// The Start event is triggered when script first runs.
        /// </summary>
        Start,
        /// <summary>
        /// The OnEnable event is triggered when the script is initialized.
        /// </summary>
        OnEnable,
        /// <summary>
        /// The OnDisable event is triggered when the script is de-initialized.
        /// </summary>
        OnDisable,
        /// <summary>
        /// The OnApplicationPause event is triggered when a mobile application moves to the background.
        /// </summary>
        OnApplicationPause,
        /// <summary>
        /// The OnApplicationUnpause event is triggered when a mobile application returns from the background.
        /// </summary>
        OnApplicationUnpause,
        /// <summary>
        /// The OnDestory event is triggered when the script is removed from the current scene.
        /// </summary>
        OnDestroy
    }
}
