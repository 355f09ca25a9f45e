using UnityEngine;
using System.Collections.Generic;

namespace Sticky.Utils.Ads {
/// <summary>
/// Wraps one SDK banner so that a load result goes to every waiting caller once.
/// </summary>
public class AdMobBannerAdCallbacksAdapter
{
	public delegate void LoadBannerHandler(bool success, string error);
	
	private bool isLoading;
	private bool loadedSuccessfully;
	private GoogleMobileAds.Api.BannerView banner;
	private List<LoadBannerHandler> loadCallbacks = new List<LoadBannerHandler>();
	
	public AdMobBannerAdCallbacksAdapter(AdMobBannerID bannerID)
	{
		banner = new GoogleMobileAds.Api.BannerView(bannerID.AdUnitID, bannerID.AdMobAdSize, bannerID.AdMobAdPosition);
		banner.OnAdLoaded += OnAdLoadedEvent;
		banner.OnAdFailedToLoad += OnAdFailedToLoadEvent;
	}
	
	/// <summary>
	/// Every call reloads the banner; callers arriving during a load join the queue instead of
	/// starting a second SDK load.
	/// </summary>
	public void LoadAd(GoogleMobileAds.Api.AdRequest request, LoadBannerHandler callback)
	{
		loadCallbacks.Add(callback);
		
		if (isLoading)
		{
			return;
		}
		
		isLoading = true;
		
		banner.LoadAd(request);
	}
	
	/// <summary>
	/// Shows the banner if a load succeeded; the callback hears whether it is showing.
	/// </summary>
	public void Show(BannerShownCallback callback)
	{
		if (loadedSuccessfully)
		{
			banner.Show();
		}
		
		callback(loadedSuccessfully);
	}
	
	public void Hide()
	{
		banner.Hide();
	}
	
	public void Destroy()
	{
		banner.Destroy();
	}
	
	#region Private methods for listening to ad events
	
	private void OnAdLoadedEvent(object sender, System.EventArgs e)
	{
		isLoading = false;
		loadedSuccessfully = true;
		ProcessLoadCallbacks(true, string.Empty);
	}
	
	private void OnAdFailedToLoadEvent(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs e)
	{
		isLoading = false;
		loadedSuccessfully = false;
		ProcessLoadCallbacks(false, e.Message);
	}
	
	#endregion
	
	private void ProcessLoadCallbacks(bool success, string error)
	{
		// Takes a copy and clears first, so callbacks that queue a new request go to the next
		// round and are not run now.
		List<LoadBannerHandler> oldCallbacks = new List<LoadBannerHandler>(loadCallbacks);
		loadCallbacks.Clear();
		
		foreach (LoadBannerHandler callback in oldCallbacks)
		{
			callback(success, error);
		}
	}
}
}
