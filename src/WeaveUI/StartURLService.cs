/*
 * Reads the URL the app was opened with from PlayerPrefs under "openedByURL", and deletes that key
 * when the application pauses so later reads return an empty string.
 */
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Services;

namespace WeaveUI
{
    public class StartURLService : IService
    {
        private const string PLAYERPREFS_KEY = "openedByURL";

        public string URLUsedToOpenApp
        {
            get
            {
                // Returns string.Empty when the key is absent.
                if (PlayerPrefs.HasKey(PLAYERPREFS_KEY))
                {
                    return PlayerPrefs.GetString(PLAYERPREFS_KEY);
                }

                return string.Empty;
            }
        }

        public StartURLService(UnityCallbackService callbackService)
        {
            // Only the pause event is subscribed here.
            callbackService.ApplicationPauseEvent += OnApplicationPauseEvent;
        }

        private void OnApplicationPauseEvent(bool paused)
        {
            if (paused)
            {
                PlayerPrefs.DeleteKey(PLAYERPREFS_KEY);
            }
        }

        private void OnApplicationFocusEvent(bool focus)
        {
            if (!focus)
            {
                PlayerPrefs.DeleteKey(PLAYERPREFS_KEY);
            }
        }
    }
}
