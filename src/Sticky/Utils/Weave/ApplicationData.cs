/*
 * Serializable description of an app as set in the Unity inspector: its ID, localized name, icon,
 * banner URL, per-platform game URIs and store links. The icon is loaded from its resource path on
 * every read of AppIcon. Store links come back with the debug localization marker removed, or
 * empty when unset.
 */
using System;
using UnityEngine;

namespace Sticky.Utils.Weave{

	[Serializable]
	public class ApplicationData
	{
		public string AppID { get { return appID; } }
		public SerializedString AppName { get { return appName; } }
		public Sprite AppIcon { get { return appIconResource.Load<Sprite>(); } }

		public string AppBannerURL { get { return appBannerURL; } }
		public string IOSGameURI { get { return iOSGameURI; } }
		public string AndroidGameURI { get { return androidGameURI; } }

		public string IOSGameAppStoreLink { get { return iOSGameAppStoreLink != null ? StringItem.RemoveDebugLocalizationMarker(iOSGameAppStoreLink.value.Value) : string.Empty; } }
		public string AndroidGameAppStoreLink { get { return androidGameAppStoreLink != null ? StringItem.RemoveDebugLocalizationMarker(androidGameAppStoreLink.value.Value) : string.Empty; } }

		[SerializeField] private string appID;
		[SerializeField] private SerializedString appName;
		[SerializeField, WeakResource(typeof(Sprite))] private string appIconResource;
		[SerializeField] private string appBannerURL;
		[SerializeField] private string iOSGameURI;
		[SerializeField] private string androidGameURI;

		[SerializeField] private SerializedString iOSGameAppStoreLink;
		[SerializeField] private SerializedString androidGameAppStoreLink;
	}
}
