/*
 * Immutable key that identifies a banner by ad unit ID, the game's AdSize and its AdPosition, with
 * converters to the Google Mobile Ads size and position types. Equality and hashing are both
 * defined over the same three fields, so instances work as dictionary keys.
 */
using UnityEngine;

namespace Sticky.Utils.Ads {
public class AdMobBannerID
{
	private readonly string adUnitID;
	private readonly AdSize adSize;
	private readonly AdPosition adPosition;
	
	public AdMobBannerID(string adUnitID, AdSize adSize, AdPosition adPosition)
	{
		this.adUnitID = adUnitID;
		this.adSize = adSize;
		this.adPosition = adPosition;
	}
	
	public string AdUnitID
	{
		get { return adUnitID; }
	}
	
	public GoogleMobileAds.Api.AdSize AdMobAdSize
	{
		get { return ConvertToAdMobAdSize(adSize); }
	}
	
	public AdSize AdSize
	{
		get { return adSize; }
	}
	
	public GoogleMobileAds.Api.AdPosition AdMobAdPosition
	{
		get { return ConvertToAdMobAdPosition(adPosition); }
	}
	
	public AdPosition AdPosition
	{
		get { return adPosition; }
	}
	
	public static bool operator == (AdMobBannerID a, AdMobBannerID b)
	{
		if (ReferenceEquals(a, null))
		{
			return ReferenceEquals(b, null);
		}
		
		if (ReferenceEquals(b, null))
		{
			return false;
		}
		
		// Both operands are non-null here, and they are equal only when all three fields match.
		return a.adUnitID == b.adUnitID && a.adSize == b.adSize && a.adPosition == b.adPosition;
	}
	
	public static bool operator != (AdMobBannerID a, AdMobBannerID b)
	{
		if (ReferenceEquals(a, null))
		{
			return !ReferenceEquals(b, null);
		}
		
		if (ReferenceEquals(b, null))
		{
			return true;
		}
		
		return a.adUnitID != b.adUnitID || a.adSize != b.adSize || a.adPosition != b.adPosition;
	}
	
	public override bool Equals (object obj)
	{
		AdMobBannerID other = (AdMobBannerID)obj;
		
		// This goes through the overloaded operator, whose ReferenceEquals checks keep it from
		// calling itself again.
		if (other == null)
			return false;
		
		return this == other;
	}

	public override int GetHashCode ()
	{
		// Equal IDs give equal hashes because the same three fields are combined. adUnitID must be
		// non-null, which holds for IDs the banner provider builds after its empty-ID check.
		return (adUnitID.GetHashCode ()) ^ (adSize.GetHashCode ()) ^ (adPosition.GetHashCode ());
	}
	
	private GoogleMobileAds.Api.AdSize ConvertToAdMobAdSize(AdSize adSize)
	{
		// Smart banners ignore Width and Height; every other size passes its dimensions through.
		if (adSize.IsSmartBanner)
		{
			return GoogleMobileAds.Api.AdSize.SmartBanner;
		}
		
		return new GoogleMobileAds.Api.AdSize(adSize.Width, adSize.Height);
	}
	
	private GoogleMobileAds.Api.AdPosition ConvertToAdMobAdPosition(AdPosition adPosition)
	{
		switch (adPosition)
		{
		case AdPosition.Bottom:
			return GoogleMobileAds.Api.AdPosition.Bottom;

		case AdPosition.BottomLeft:
			return GoogleMobileAds.Api.AdPosition.BottomLeft;

		case AdPosition.BottomRight:
			return GoogleMobileAds.Api.AdPosition.BottomRight;

		case AdPosition.Top:
			return GoogleMobileAds.Api.AdPosition.Top;

		case AdPosition.TopLeft:
			return GoogleMobileAds.Api.AdPosition.TopLeft;

		case AdPosition.TopRight:
			return GoogleMobileAds.Api.AdPosition.TopRight;
		}

		// A position outside the six mapped ones is logged and placed at the top instead of
		// failing.
		Logger.LogError("[Plugin]", this, "Could not convert ad position " + adPosition + ", returning Top.");
		return GoogleMobileAds.Api.AdPosition.Top;
	}
}
}
