/*
 * Wraps one AdMob interstitial for a single zone and turns its SDK events into queued callbacks.
 * The constructor subscribes to the load, fail, close and leave-application events. LoadAd and
 * Show each add to a queue, and only the first call while nothing is in flight reaches the SDK.
 * The event handlers clear the busy flags and drain the matching queue, and a close reports
 * whether the user left the app during the show.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sticky.Utils.Ads {
public class AdMobInterstitialAdCallbacksAdapter
{
	public delegate void LoadInterstitialHandler(bool success, string error);
	public delegate void CloseInterstitialHandler(bool wasClicked);
	
	private bool isShowing;
	private bool isLoading;
	/// <summary>
	/// This is never reset once set, so after one successful load every later LoadAd answers true
	/// at once without a new request.
	/// </summary>
	private bool loadedSuccessfully;
	private bool wasClicked;
	private GoogleMobileAds.Api.InterstitialAd interstitial;
	private List<LoadInterstitialHandler> loadCallbacks = new List<LoadInterstitialHandler>();
	private List<CloseInterstitialHandler> closeCallbacks = new List<CloseInterstitialHandler>();
	
	public AdMobInterstitialAdCallbacksAdapter(string zoneID)
	{
		interstitial = new GoogleMobileAds.Api.InterstitialAd(zoneID);
		interstitial.OnAdClosed += OnAdClosedEvent;
		interstitial.OnAdFailedToLoad += OnAdFailedToLoadEvent;
		interstitial.OnAdLoaded += OnAdLoadedEvent;
		interstitial.OnAdLeavingApplication += OnAdLeavingApplicationEvent;
	}
	
	public void LoadAd(GoogleMobileAds.Api.AdRequest request, LoadInterstitialHandler callback)
	{
		if (loadedSuccessfully)
		{
			callback(true, string.Empty);
			return;
		}
		
		loadCallbacks.Add(callback);
		
		// A load is already in flight, so this callback just joins the queue that OnAdLoadedEvent
		// or OnAdFailedToLoadEvent drains.
		if (isLoading)
		{
			return;
		}
		
		isLoading = true;
		
		interstitial.LoadAd(request);
	}
	
	public void Show(CloseInterstitialHandler callback)
	{
		wasClicked = false;
		closeCallbacks.Add(callback);

		// Further Show calls while the ad is visible only add their callbacks, so one close
		// answers them all.
		if (isShowing)
		{
			return;
		}

		isShowing = true;

		interstitial.Show();
	}

	public void Destroy()
	{
		interstitial.Destroy ();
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
		// loadedSuccessfully stays false, so the next LoadAd starts a fresh request.
		ProcessLoadCallbacks(false, e.Message);
	}
	
	private void OnAdLeavingApplicationEvent(object sender, System.EventArgs e)
	{
		wasClicked = true;
	}

	private void OnAdClosedEvent(object sender, System.EventArgs e)
	{
		isShowing = false;
		ProcessShowCallbacks();
	}
	
	#endregion
	
	#region Private methods for processing load/show callbacks
	
	private void ProcessLoadCallbacks(bool success, string error)
	{
		// Copying and clearing before invoking lets a callback start another load. Its new entry
		// lands in the emptied list for the next event instead of being run or discarded in this
		// pass.
		List<LoadInterstitialHandler> oldCallbacks = new List<LoadInterstitialHandler>(loadCallbacks);
		loadCallbacks.Clear();
		
		foreach (LoadInterstitialHandler callback in oldCallbacks)
		{
			callback(success, error);
		}
	}
	
	private void ProcessShowCallbacks()
	{
		List<CloseInterstitialHandler> oldCallbacks = new List<CloseInterstitialHandler>(closeCallbacks);
		closeCallbacks.Clear();
		
		foreach (CloseInterstitialHandler callback in oldCallbacks)
		{
			callback(wasClicked);
		}
	}
	
	#endregion
}
}
