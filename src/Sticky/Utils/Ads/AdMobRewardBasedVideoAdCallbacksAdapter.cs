using UnityEngine;
using System.Collections.Generic;

namespace Sticky.Utils.Ads {
/// <summary>
/// Wraps the SDK's shared rewarded-video singleton, so only one zone can be loading or showing at
/// any time.
/// </summary>
public class AdMobRewardBasedVideoAdCallbacksAdapter
{
	public delegate void LoadRewardBasedVideoAdHandler(bool success, string error);
	public delegate void CloseRewardBasedVideoAdHandler(bool adShown, bool finished, bool wasClicked);
	
	private bool isShowing;
	private bool isLoading;
	private bool wasRewarded;
	private bool wasClicked;
	private string currentZoneID;
	private GoogleMobileAds.Api.RewardBasedVideoAd rewardBasedVideoAd;
	private List<LoadRewardBasedVideoAdHandler> loadCallbacks = new List<LoadRewardBasedVideoAdHandler>();
	private List<CloseRewardBasedVideoAdHandler> closeCallbacks = new List<CloseRewardBasedVideoAdHandler>();
	
	public AdMobRewardBasedVideoAdCallbacksAdapter()
	{
		// Instance is shared, so every adapter built this way adds its own handlers to the same
		// events.
		rewardBasedVideoAd = GoogleMobileAds.Api.RewardBasedVideoAd.Instance;
		rewardBasedVideoAd.OnAdClosed += OnAdClosedEvent;
		rewardBasedVideoAd.OnAdFailedToLoad += OnAdFailedToLoadEvent;
		rewardBasedVideoAd.OnAdLoaded += OnAdLoadedEvent;
		rewardBasedVideoAd.OnAdLeavingApplication += OnAdLeavingApplicationEvent;
		rewardBasedVideoAd.OnAdRewarded += OnAdRewardedEvent;
	}
	
	public void LoadAd(GoogleMobileAds.Api.AdRequest request, string zoneID, LoadRewardBasedVideoAdHandler callback)
	{
		// Same zone: join the current load, or succeed at once if loaded. This also holds while
		// that zone is showing.
		if (currentZoneID == zoneID)
		{
			if (isLoading)
			{
				// Already loading this zone ID, so add to the existing callback queue
				loadCallbacks.Add(callback);
			}
			else
			{
				// Already loaded this zone ID, proceed to show immediately
				callback(true, string.Empty);
			}
			return;
		}
		else if (!string.IsNullOrEmpty(currentZoneID))
		{
			// Another zone may take over only when idle; a failed load or a close clears
			// currentZoneID, which avoids this branch.
			if (isShowing || isLoading)
			{
				// Just let the user know that this failed cos we're active already, and will interrupt flow if attempt to hide, and not cool to queue multiple at a time for the same object
				callback(false, "Already " + (isShowing ? "showing" : "loading") + " for different zone ID " + currentZoneID);
				return;
			}
		}
		
		currentZoneID = zoneID;
		loadCallbacks.Add(callback);
		isLoading = true;
		// A reward left over from an earlier video must not count for this one.
		wasRewarded = false;
		
		rewardBasedVideoAd.LoadAd(request, zoneID);
	}
	
	public void Show(GoogleMobileAds.Api.AdRequest request, string zoneID, CloseRewardBasedVideoAdHandler callback)
	{
		wasClicked = false;
		
		// Loads first when another zone, or none, is current; on success it re-enters Show, which
		// then passes this check.
		if (zoneID != currentZoneID)
		{
			// To show this, we need to go through loading first
			LoadAd(request, zoneID, delegate(bool success, string error) {
				// If it succeeded at loading this new video, then initialise the show, otherwise just give a dead response to the callback
				if (success)
				{
					Show(request, zoneID, callback);
				}
				else
				{
					callback(false, false, false);
				}
			});
			return;
		}
		
		if (isLoading)
		{
			// In the middle of loading this video, just wait and see what happens with the callback of the loading, then initialise the show of it if it succeeded
			loadCallbacks.Add(delegate(bool success, string error) {
				// If it succeeded at loading this new video, then initialise the show, otherwise just give a dead response to the callback
				if (success)
				{
					Show(request, zoneID, callback);
				}
				else
				{
					callback(false, false, false);
				}
			});
			return;
		}
		
		// A call that arrives during a show only joins the close callbacks.
		closeCallbacks.Add(callback);

		if (isShowing)
		{
			return;
		}

		isShowing = true;
		rewardBasedVideoAd.Show();
	}

	#region Private methods for listening to ad events
	
	private void OnAdLeavingApplicationEvent(object sender, System.EventArgs e)
	{
		wasClicked = true;
	}
	
	private void OnAdLoadedEvent(object sender, System.EventArgs e)
	{
		isLoading = false;
		ProcessLoadCallbacks(true, string.Empty);
	}
	
	private void OnAdFailedToLoadEvent(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs e)
	{
		isLoading = false;
		// Clearing the zone lets the next request load any zone, including this one again.
		currentZoneID = string.Empty;
		ProcessLoadCallbacks(false, e.Message);
	}

	private void OnAdClosedEvent(object sender, System.EventArgs e)
	{
		isShowing = false;
		// Finished means the SDK granted a reward before closing; closing early gives false.
		bool finishedWatching = wasRewarded;
		wasRewarded = false;
		// Every show needs a fresh load, since the current zone is cleared when the ad closes.
		currentZoneID = string.Empty;
		ProcessShowCallbacks(finishedWatching);
	}
	
	private void OnAdRewardedEvent(object sender, GoogleMobileAds.Api.Reward reward)
	{
		wasRewarded = true;
	}
	
	#endregion
	
	#region Private methods for processing load/show callbacks
	
	private void ProcessLoadCallbacks(bool success, string error)
	{
		List<LoadRewardBasedVideoAdHandler> oldCallbacks = new List<LoadRewardBasedVideoAdHandler>(loadCallbacks);
		loadCallbacks.Clear();
		
		foreach (LoadRewardBasedVideoAdHandler callback in oldCallbacks)
		{
			callback(success, error);
		}
	}
	
	private void ProcessShowCallbacks(bool finished)
	{
		List<CloseRewardBasedVideoAdHandler> oldCallbacks = new List<CloseRewardBasedVideoAdHandler>(closeCallbacks);
		closeCallbacks.Clear();
		
		foreach (CloseRewardBasedVideoAdHandler callback in oldCallbacks)
		{
			// adShown is always true here; the false cases are sent straight from Show.
			callback(true, finished, wasClicked);
		}
	}
	
	#endregion
}
}
