/*
 * Serves AdMob interstitials per app-specific zone, keeping one adapter per zone in
 * loadedInterstitials. CheckIsInterstitialAvailable creates or reuses that adapter and loads it,
 * and drops it on failure. ShowInterstitial shows a registered adapter, or else creates one, loads
 * it and shows it once the load succeeds. After each close, the adapter is removed and destroyed,
 * so the next request for that zone starts a new ad.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sticky.Utils.Ads {
public class AdMobInterstitialAdProvider : IInterstitialProvider
{
	/// <summary>
	/// There is one adapter per app-specific zone ID, and the entry is removed and destroyed after
	/// a failed load or after the ad closes.
	/// </summary>
	private Dictionary<string, AdMobInterstitialAdCallbacksAdapter> loadedInterstitials = new Dictionary<string, AdMobInterstitialAdCallbacksAdapter>();
	private	Dictionary<string, string> appSpecificZoneIDs;
	private Users.IUserService userService;
	private string testDeviceID;
	private string backgroundColorHex;
	private bool useTestDeviceIDs;
	
	public AdMobInterstitialAdProvider(string testDeviceID, string backgroundColorHex, Users.IUserService userService, Dictionary<string, string> appSpecificZoneIDs, bool useTestDeviceIDs)
	{
		this.testDeviceID = testDeviceID;
		this.userService = userService;
		this.backgroundColorHex = backgroundColorHex;
		this.appSpecificZoneIDs = appSpecificZoneIDs;
		this.useTestDeviceIDs = useTestDeviceIDs;
	}
	
	public string ProviderName
	{
		get { return "Ad Mob Interstitial"; }
	}
	
	public void CheckIsInterstitialAvailable(CheckIsInterstitialAvailableCallback callback, string zoneID)
	{
		// Convert the ad zone ID to our specific zone ID for the purposes of this environment/ad provider
		zoneID = ConvertZoneIDToPluginSpecificID(zoneID);
		if (string.IsNullOrEmpty(zoneID))
		{
			// No Ad zone found for this ad zone ID, skip
			callback(false, this);
			return;
		}
		
		// CreateInterstitial registers the new adapter itself, so the ContainsKey test below finds
		// it already present and skips the second Add.
		AdMobInterstitialAdCallbacksAdapter interstitial = loadedInterstitials.ContainsKey(zoneID) ? loadedInterstitials[zoneID] : CreateInterstitial(zoneID);
		if (!loadedInterstitials.ContainsKey(zoneID))
		{
			loadedInterstitials.Add(zoneID, interstitial);
		}
		GoogleMobileAds.Api.AdRequest request = CreateRequest();
		interstitial.LoadAd(request, delegate(bool success, string error) {
			// The ContainsKey test skips removal when the entry is already gone, for example after
			// a show's close handler removed it.
			if (!success && loadedInterstitials.ContainsKey(zoneID))
			{
				// If it failed, get rid of it
				loadedInterstitials.Remove(zoneID);
				interstitial.Destroy();
			}
			callback.Invoke(success, this);
		});
	}
	
	public void ShowInterstitial(InterstitialClosedCallback callback, string zoneID)
	{
		zoneID = ConvertZoneIDToPluginSpecificID(zoneID);
		if (string.IsNullOrEmpty(zoneID))
		{
			// These four false values report that nothing was shown; the shown paths pass true
			// second and the click flag third.
			callback(false, false, false, false, this);
			return;
		}
		
		// See if there's an ad already loaded and ready to go for this zone
		if (loadedInterstitials.ContainsKey(zoneID))
		{
			AdMobInterstitialAdCallbacksAdapter interstitial = loadedInterstitials[zoneID];
			// After the close, the adapter is discarded so the next show for this zone loads a new
			// ad.
			interstitial.Show(delegate (bool wasClicked) {
				loadedInterstitials.Remove(zoneID);
				interstitial.Destroy();
				callback(false, true, wasClicked, false, this);
			});
		}
		else
		{
			// Need to create
			AdMobInterstitialAdCallbacksAdapter interstitial = CreateInterstitial(zoneID);
			if (!loadedInterstitials.ContainsKey(zoneID))
			{
				loadedInterstitials.Add(zoneID, interstitial);
			}
			GoogleMobileAds.Api.AdRequest request = CreateRequest();
			// Loading and showing are chained here: the ad is shown only after the load callback
			// reports success.
			interstitial.LoadAd(request, delegate (bool success, string error) {
				if (success)
				{
					interstitial.Show(delegate (bool wasClicked) {
						loadedInterstitials.Remove(zoneID);
						interstitial.Destroy();
						callback(false, true, wasClicked, false, this);
					});
				}
				else
				{
					if (loadedInterstitials.ContainsKey(zoneID))
					{
						// If it failed, get rid of it
						loadedInterstitials.Remove(zoneID);
						interstitial.Destroy();
					}
					callback(false, false, false, false, this);
				}
			});
		}
	}
	
	private string ConvertZoneIDToPluginSpecificID(string zoneID)
	{
		// A zone missing from the map yields an empty string, which callers treat as having no ad.
		return appSpecificZoneIDs.ContainsKey(zoneID) ? appSpecificZoneIDs[zoneID] : string.Empty;
	}
	
	private AdMobInterstitialAdCallbacksAdapter CreateInterstitial(string zoneID)
	{
		AdMobInterstitialAdCallbacksAdapter adMobInterstitialAd = new AdMobInterstitialAdCallbacksAdapter(zoneID);
		loadedInterstitials.Add(zoneID, adMobInterstitialAd);
		
		return adMobInterstitialAd;
	}
	
	/// <summary>
	/// The request is built anew for each load, so gender and birth year reflect the cached user at
	/// that moment.
	/// </summary>
	private GoogleMobileAds.Api.AdRequest CreateRequest()
	{
		GoogleMobileAds.Api.AdRequest.Builder builder = new GoogleMobileAds.Api.AdRequest.Builder();
		builder.AddKeyword("game");
		if (useTestDeviceIDs)
		{
			builder.AddTestDevice("SIMULATOR");
			builder.AddTestDevice(testDeviceID);
		}
		if (userService.GetCachedCurrentUser() != null)
		{
			Users.IUser user = userService.GetCachedCurrentUser();
			builder.SetGender(user.Gender == "m" ? GoogleMobileAds.Api.Gender.Male : (user.Gender == "f" ? GoogleMobileAds.Api.Gender.Female : GoogleMobileAds.Api.Gender.Unknown));
			if (user.BirthYear != -1)
			{
				builder.SetBirthday(new System.DateTime(user.BirthYear, 1, 1));
			}
		}
		builder.AddExtra("color_bg", backgroundColorHex);
		
		return builder.Build();
	}
}
}
