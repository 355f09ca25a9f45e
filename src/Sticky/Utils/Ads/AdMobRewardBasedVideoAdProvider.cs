/*
 * Serves rewarded video ads through the interstitial provider interface, using a single adapter
 * created in the constructor for all zones. Zone IDs are first mapped to app-specific ones.
 * loadedAds records zones whose load succeeded, so CheckIsInterstitialAvailable can answer true
 * without asking the adapter again. ShowInterstitial clears that record and hands the request and
 * zone to the adapter's Show, then reorders the adapter's result flags for the caller.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sticky.Utils.Ads {
public class AdMobRewardBasedVideoAdProvider : IInterstitialProvider
{
	private AdMobRewardBasedVideoAdCallbacksAdapter rewardBasedVideoInstance;
	/// <summary>
	/// These are zones known to have loaded; a zone stays listed until ShowInterstitial removes it.
	/// </summary>
	private List<string> loadedAds = new List<string>();
	private	Dictionary<string, string> appSpecificZoneIDs;
	private Users.IUserService userService;
	private string testDeviceID;
	private string backgroundColorHex;
	private bool useTestDeviceIDs;
	
	public AdMobRewardBasedVideoAdProvider(string testDeviceID, string backgroundColorHex, Users.IUserService userService, Dictionary<string, string> appSpecificZoneIDs, bool useTestDeviceIDs)
	{
		this.testDeviceID = testDeviceID;
		this.userService = userService;
		this.backgroundColorHex = backgroundColorHex;
		this.appSpecificZoneIDs = appSpecificZoneIDs;
		this.useTestDeviceIDs = useTestDeviceIDs;
		
		rewardBasedVideoInstance = new AdMobRewardBasedVideoAdCallbacksAdapter();
	}
	
	public string ProviderName
	{
		get { return "Ad Mob Reward Based Video Ad"; }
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

		// A recorded zone is reported as available without contacting the adapter.
		if (loadedAds.Contains(zoneID))
		{
			callback(true, this);
			return;
		}

		GoogleMobileAds.Api.AdRequest request = CreateRequest();
		rewardBasedVideoInstance.LoadAd(
			request,
			zoneID,
			delegate(bool success, string error) {
				if (success)
				{
					loadedAds.Add(zoneID);
				}
				callback(success, this);
			});
	}
	
	public void ShowInterstitial(InterstitialClosedCallback callback, string zoneID)
	{
		zoneID = ConvertZoneIDToPluginSpecificID(zoneID);
		if (string.IsNullOrEmpty(zoneID))
		{
			// Unlike the AdMob interstitial provider, the fourth argument is true on every path
			// here.
			callback(false, false, false, true, this);
			return;
		}

		// The zone is cleared before showing, so a later availability check loads again rather
		// than relying on the ad this show uses up.
		loadedAds.Remove(zoneID);

		GoogleMobileAds.Api.AdRequest request = CreateRequest();
		rewardBasedVideoInstance.Show(
			request,
			zoneID,
			delegate(bool adShown, bool finished, bool wasClicked) {
				// The adapter's finished flag moves to the first position and adShown to the
				// second.
				callback(finished, adShown, wasClicked, true, this);
			});
	}
	
	private string ConvertZoneIDToPluginSpecificID(string zoneID)
	{
		return appSpecificZoneIDs.ContainsKey(zoneID) ? appSpecificZoneIDs[zoneID] : string.Empty;
	}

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
