using System.Collections.Generic;
using Sticky.Utils.Data;
using Sticky.Utils.Services;
using Sticky.Utils.Users;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Sticky.Utils.Weave
{
    /// <summary>
    /// Moves the save context to another user and, when needed, restarts the app, carrying login
    /// data across in its public fields.
    /// </summary>
    public class WeaveUserDataSwitcher : IService
    {
        public IAuthenticationData CachedAuthenticationData;
        public IDataContainer CachedData;
        private LocalDataManager localDataManager;

        public WeaveUserDataSwitcher(LocalDataManager localDataManager)
        {
            this.localDataManager = localDataManager;
        }

        /// <summary>
        /// Returns true when a restart has begun. The caller must stop its own processing in that
        /// case.
        /// </summary>
        public bool SwitchUserDataAndRestartAppIfRequired(IAuthenticationData authenticationData, IDataContainer dataToCache)
		{
			// Read before the switch because DataID changes afterwards. It is used only in the log
			// line.
			var oldUserId = localDataManager.DataID;
			var userId = authenticationData.User.ID;
		    // Flush data to disk before we swap save context
			localDataManager.Save((List<DataPacket>) null);

		    bool wasSwitchedDataNew;
			localDataManager.SwitchDataID(userId, localDataManager.DataID == "guestData", out wasSwitchedDataNew);

		    // A restart happens only when the target user's data already existed. Newly created
		    // data lets the current session continue.
		    var shouldRestartApp = !wasSwitchedDataNew;

		    if (shouldRestartApp)
		    {
		        // Stored before the locator is wiped. The rebuilt WeaveLoginService and its
		        // factory read these values and then clear them.
		        CachedAuthenticationData = authenticationData;
		        CachedData = dataToCache;

		        //Wipe off the data from GlobalServiceLocator
		        GlobalServiceLocator.Instance.Dispose();
		        //Set us up as a service so the new WeaveLoginService can get access to this data.
		        GlobalServiceLocator.Instance.TrySet(this);

                //Can't find a better way to do this.
                foreach (var gameObject in Object.FindObjectsOfType<GameObject>())
                {
                    // Destroying a parent also destroys its children that are still in this array,
                    // and Unity then reports those objects as null.
                    if (gameObject != null)
                    {
                        Object.DestroyImmediate(gameObject);
                    }
                }

		        Logger.LogError("[Data]", this, "Switched user from " + oldUserId + " to " + userId + ", restarting app.", null);
		        SceneManager.LoadScene("Main");
		    }

		    return (shouldRestartApp);
		}
    }
}
