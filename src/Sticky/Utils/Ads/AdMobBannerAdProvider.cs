/*
 * Manages AdMob banners keyed by ad unit, size and position, so each such combination holds at
 * most one banner adapter in loadedBanners. Every public call first maps the caller's zone ID to
 * an app-specific ad unit ID, and an unmapped zone is reported as unavailable before any SDK call.
 * CheckIsBannerAvailable loads a banner and hides it at once. ShowBanner shows a matching loaded
 * banner or else loads one, and HideBanner hides, destroys and forgets every banner for a unit. A
 * banner whose load fails is dropped from loadedBanners in the load callback.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Sticky.Utils.Ads {
public class AdMobBannerAdProvider : IBannerProvider
{
	private	Dictionary<string, string> appSpecificZoneIDs;
	private Users.IUserService userService;
	private string testDeviceID;
	private string backgroundColorHex;
	private bool useTestDeviceIDs;
	/// <summary>
	/// Keyed by value: AdMobBannerID overrides equality and hashing, so a newly built ID with the
	/// same unit, size and position finds the existing entry.
	/// </summary>
	private Dictionary<AdMobBannerID, AdMobBannerAdCallbacksAdapter> loadedBanners = new Dictionary<AdMobBannerID, AdMobBannerAdCallbacksAdapter>();
	
	public AdMobBannerAdProvider(string testDeviceID, string backgroundColorHex, Users.IUserService userService, Dictionary<string, string> appSpecificZoneIDs, bool useTestDeviceIDs)
	{
		this.testDeviceID = testDeviceID;
		this.userService = userService;
		this.backgroundColorHex = backgroundColorHex;
		this.appSpecificZoneIDs = appSpecificZoneIDs;
		this.useTestDeviceIDs = useTestDeviceIDs;
	}
	
	public string ProviderName
	{
		get { return "Ad Mob Banner"; }
	}
	
	public void CheckIsBannerAvailable(CheckIsBannerAvailableCallback callback, string adUnitID, AdSize adSize, AdPosition adPosition)
	{
		// Convert the ad zone ID to our specific zone ID for the purposes of this environment/ad provider
		adUnitID = ConvertZoneIDToPluginSpecificID(adUnitID);
		if (string.IsNullOrEmpty(adUnitID))
		{
			// No Ad zone found for this ad zone ID, skip
			callback(false, this);
			return;
		}
		
		AdMobBannerAdCallbacksAdapter bannerAd = CreateAndLoadBanner(callback, adUnitID, adSize, adPosition);
		
		// We're not showing the banner right now, so hide it instead of leaving it showing
		bannerAd.Hide();
	}
	
	public void ShowBanner(BannerShownCallback callback, string adUnitID, AdSize adSize, AdPosition adPosition)
	{
		adUnitID = ConvertZoneIDToPluginSpecificID(adUnitID);
		if (string.IsNullOrEmpty(adUnitID))
		{
			callback(false);
			return;
		}
		
		// Matches on unit first, then on size and position; a banner is shown only when all three
		// agree, so a loaded Top banner is not reused for a Bottom request.
		List<AdMobBannerID> bannerIDs = FindAdMobBannerIDsWithAdUnitID(adUnitID);
		bool showingBanner = false;
		
		foreach (AdMobBannerID bannerID in bannerIDs)
		{
			if (bannerID.AdSize == adSize && bannerID.AdPosition == adPosition)
			{
				showingBanner = true;
				loadedBanners[bannerID].Show(callback);
				break;
			}
		}
		
		if (showingBanner)
		{
			return;
		}
		
		// No matching banner, so one is loaded and only its availability reaches the caller; the
		// provider argument is dropped because BannerShownCallback takes a single bool.
		CreateAndLoadBanner(delegate (bool available, IBannerProvider provider) {
			callback(available);
		}, adUnitID, adSize, adPosition);
	}
	
	public void HideBanner(string adUnitID)
	{
		adUnitID = ConvertZoneIDToPluginSpecificID(adUnitID);
		if (string.IsNullOrEmpty(adUnitID))
		{
			return;
		}
		
		// Every size and position for this unit is affected. The IDs come back in a separate list,
		// so removing entries inside the loop does not change the dictionary while it is being
		// enumerated, which would throw.
		List<AdMobBannerID> bannerIDs = FindAdMobBannerIDsWithAdUnitID(adUnitID);
		foreach (AdMobBannerID bannerID in bannerIDs)
		{
			loadedBanners[bannerID].Hide();
			loadedBanners[bannerID].Destroy();
			loadedBanners.Remove(bannerID);
		}
	}
	
	private AdMobBannerAdCallbacksAdapter CreateAndLoadBanner(CheckIsBannerAvailableCallback loadCallback, string adUnitID, AdSize adSize, AdPosition adPosition)
	{
		AdMobBannerID bannerID = new AdMobBannerID(adUnitID, adSize, adPosition);
		
		// An existing adapter for the same key is reused and loaded again with a fresh request
		// rather than replaced.
		AdMobBannerAdCallbacksAdapter bannerAd = loadedBanners.ContainsKey(bannerID) ? loadedBanners[bannerID] : CreateBanner(bannerID);
		if (!loadedBanners.ContainsKey(bannerID))
		{
			loadedBanners.Add(bannerID, bannerAd);
		}
		GoogleMobileAds.Api.AdRequest request = CreateRequest();
		bannerAd.LoadAd(request, delegate (bool success, string error) {
			// The ContainsKey check keeps a banner that HideBanner has already removed and destroyed
			// from being removed and destroyed twice; the same-adapter check keeps a newer banner for
			// the same slot.
			if (!success && loadedBanners.ContainsKey(bannerID) && loadedBanners[bannerID] == bannerAd)
			{
				loadedBanners.Remove(bannerID);
				bannerAd.Destroy();
			}
			loadCallback(success, this);
		});
		
		return bannerAd;
	}
	
	private List<AdMobBannerID> FindAdMobBannerIDsWithAdUnitID(string adUnitID)
	{
		List<AdMobBannerID> bannerIDs = new List<AdMobBannerID>();
		
		foreach (KeyValuePair<AdMobBannerID, AdMobBannerAdCallbacksAdapter> banner in loadedBanners)
		{
			if (banner.Key.AdUnitID == adUnitID)
			{
				bannerIDs.Add(banner.Key);
			}
		}
		
		return bannerIDs;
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
		// Gender maps "m" to Male, "f" to Female and anything else to Unknown; a BirthYear of -1
		// sends no birthday, otherwise 1990 becomes 1 January 1990.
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
	
	private AdMobBannerAdCallbacksAdapter CreateBanner(AdMobBannerID adMobBannerID)
	{
		AdMobBannerAdCallbacksAdapter bannerAd = new AdMobBannerAdCallbacksAdapter(adMobBannerID);
		
		return bannerAd;
	}
	
	private string ConvertZoneIDToPluginSpecificID(string zoneID)
	{
		// A zone missing from the map yields an empty string, which every caller treats as having
		// no ad unit; a null zone ID makes ContainsKey throw ArgumentNullException.
		return appSpecificZoneIDs.ContainsKey(zoneID) ? appSpecificZoneIDs[zoneID] : string.Empty;
	}
}
}
