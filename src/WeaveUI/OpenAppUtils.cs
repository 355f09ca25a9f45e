/*
 * Opens an installed Android app through its launch intent, or opens a store page URL when no
 * launch intent is found. The Java objects are created over JNI and disposed once the launch or
 * the fallback has run.
 */
using UnityEngine;

namespace WeaveUI
{
    public static class OpenAppUtils
    {
        public static void OpenAppOrGoToStore(string URIScheme, string storePage)
        {
            // Always takes the Android path; there is no platform check here.
            AndroidOpenAppOrGoToStore(URIScheme, storePage);
        }

        private static void AndroidOpenAppOrGoToStore(string URIScheme, string storePage)
        {
            bool noAppInstalled = false;
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject pm = activity.Call<AndroidJavaObject>("getPackageManager");
            AndroidJavaObject launchIntent = null;
            try
            {
                // The URIScheme argument is passed as a package name. An exception or a null
                // intent both lead to the store page.
                launchIntent = pm.Call<AndroidJavaObject>("getLaunchIntentForPackage", URIScheme);
            }
            catch
            {
                noAppInstalled = true;
            }

            if (noAppInstalled || launchIntent == null)
            {
                Application.OpenURL(storePage);
            }
            else
            {
                activity.Call("startActivity", launchIntent);
            }

            // Releases the JNI references whichever branch ran; launchIntent is disposed only when
            // it was created.
            unityPlayer.Dispose();
            activity.Dispose();
            pm.Dispose();
            if (launchIntent != null)
            {
                launchIntent.Dispose();
            }
        }
    }
}
