namespace UnityEngine.Analytics.Experimental
{
    /// <summary>
    /// ShareType is an enumeration of the Unity Analytics Social SDK's supported data types.
    /// </summary>
    public enum ShareType
    {
        /// <summary>
        /// None is 0, so it is the default value.
        /// </summary>
        None,
        TextOnly,
        Image,
        Video,
        Invite,
        Achievement
    }
}
