/*
 * Stores two parallel sets of Weave connection settings, one for debug and one for release, as a
 * Unity asset edited in the inspector. The isDebugMode flag picks which set every public property
 * returns, so switching it swaps the URLs, app ID, API and config versions, client key, comment
 * setting and application data together. The login-failure test values take effect only in debug
 * mode; in release they read as false and empty.
 */
using Sticky.Utils;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Services;
using UnityEngine;

namespace Sticky.Utils.Weave
{
    public class WeaveConfigurationData: ScriptableObject, IService
    {
        [SerializeField] private string weaveDebugURL = string.Empty;
        [SerializeField] private string weaveDebugRegistrationURL = string.Empty;
        [SerializeField] private string weaveDebugAppID = string.Empty;
        /// <summary>
        /// The Debug header is drawn above this field, after the three debug fields declared before
        /// it.
        /// </summary>
        [Header("Debug")]
        [SerializeField] private int weaveDebugAPIVersion;
        [SerializeField] private string weaveDebugSecureClientKey = string.Empty;
        [SerializeField] private int weaveDebugConfigVersion = -1;
        [SerializeField] private bool weaveDebugCommentsDisabled;
        [SerializeField] private ApplicationData debugApplicationData;
        /// <summary>
        /// Starts empty rather than null, so GetAppConfiguration can read Length on a newly created
        /// asset.
        /// </summary>
        [SerializeField] private ApplicationData[] weaveDebugClusterApps = new ApplicationData[0];

        [SerializeField] private string weaveReleaseURL = string.Empty;
        [SerializeField] private string weaveReleaseRegistrationURL = string.Empty;
        [SerializeField] private string weaveReleaseAppID = string.Empty;
        [Header("Release")]
        [SerializeField] private int weaveReleaseAPIVersion;
        [SerializeField] private string weaveReleaseSecureClientKey = string.Empty;
        [SerializeField] private int weaveReleaseConfigVersion = -1;
        [SerializeField] private bool weaveReleaseCommentsDisabled;
        [SerializeField] private ApplicationData releaseApplicationData;
        [SerializeField] private ApplicationData[] weaveReleaseClusterApps = new ApplicationData[0];

        /// <summary>
        /// Defaults to true, so a new asset serves the debug settings until this box is cleared.
        /// </summary>
        [SerializeField] private bool isDebugMode = true;

        [SerializeField] private bool shouldLoginFail;
        [SerializeField, ConstantTag(typeof(string), typeof(Errors))] private string loginError;

        public bool IsDebugMode { get { return isDebugMode; } }
        public int WeaveAPIVersion { get { return isDebugMode ? weaveDebugAPIVersion : weaveReleaseAPIVersion; } }
        public string WeaveURL { get { return isDebugMode ? weaveDebugURL : weaveReleaseURL; } }
        public string WeaveRegistrationURL { get { return isDebugMode ? weaveDebugRegistrationURL : weaveReleaseRegistrationURL; } }
        public string WeaveAppID { get { return isDebugMode ? weaveDebugAppID : weaveReleaseAppID; } }
		public string weaveSecureClientKey { get { return isDebugMode ? weaveDebugSecureClientKey : weaveReleaseSecureClientKey; } }
        public int weaveConfigVersion { get { return isDebugMode ? weaveDebugConfigVersion : weaveReleaseConfigVersion; } }
        /// <summary>
        /// Outside debug mode these two report no failure, whatever values the asset holds.
        /// </summary>
        public bool ShouldLoginFail { get { return isDebugMode ? shouldLoginFail : false; } }
        public string LoginError { get { return isDebugMode ? loginError : string.Empty; } }
        public bool CommentsDisabled { get { return isDebugMode ? weaveDebugCommentsDisabled : weaveReleaseCommentsDisabled; } }
        public ApplicationData ApplicationData { get { return isDebugMode ? debugApplicationData : releaseApplicationData; } }
        public ApplicationData[] ClusterApps { get { return isDebugMode ? weaveDebugClusterApps : weaveReleaseClusterApps; } }

        /// <summary>
        /// Searches the active mode's cluster apps in order for an exact AppID match and returns
        /// the first one found, or null if none matches; for example, with apps A and B, searching
        /// for B returns the entry at index 1.
        /// </summary>
        public ApplicationData GetAppConfiguration(string appId)
        {
            for (int i = 0; i < ClusterApps.Length; ++i)
            {
                if (ClusterApps[i].AppID == appId)
                {
                    return ClusterApps[i];
                }
            }

            return null;
        }
    }
}
