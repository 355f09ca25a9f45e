namespace UnityEngine.Analytics.Experimental
{
    /// <summary>
    /// AuthorizationNetwork specifies the provider of the authentication service. AuthorizationNetwork is a parameter to the Unity Analytics Social SDK.
    /// See <see cref="Analytics.ManualAuthorizationEvent"/>
    /// </summary>
    public enum AuthorizationNetwork
    {
        /// <summary>
        /// Values are implicit from None = 0; inserting a member renumbers every member after it.
        /// </summary>
        None,
        Internal,
        Facebook,
        Twitter,
        Google,
        GameCenter
    }
}
