using System;
using System.Collections;
using System.Collections.Generic;
using Sticky.Utils.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Sticky.Utils.Downloads
{
	/// <summary>
	/// Downloads images over HTTP into sprites and keeps each by its URL, so a URL is fetched once. Each
	/// kind of image (avatars, rewards, banners) has its own service, and so its own store.
	/// </summary>
	public abstract class ImageDownloadService : IService
	{
		private readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

		/// <summary>
		/// Shows the URL's image in the Image once it is there, then calls onLoaded; a failed download is
		/// logged and changes nothing. An empty URL (a user without a picture) asks for nothing.
		/// </summary>
		public void LoadImage(Image image, string url, Action onLoaded = null)
		{
			if (string.IsNullOrEmpty(url))
			{
				return;
			}
			Sprite sprite;
			if (url != null && sprites.TryGetValue(url, out sprite))
			{
				Show(image, sprite, onLoaded);
				return;
			}
			GlobalServiceLocator.Instance.Get<CoroutineService>().StartCoroutine(Download(image, url, onLoaded), this, url);
		}

		private IEnumerator Download(Image image, string url, Action onLoaded)
		{
			var www = new WWW(url, null, null);
			yield return www;
			var texture = new Texture2D(2, 2);
			if (www.error != null || !texture.LoadImage(www.bytes))
			{
				Logger.LogWarning("Could not load the image at " + url + ": " + (www.error ?? "not an image"));
				yield break;
			}
			Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			sprite.name = url;
			sprites[url] = sprite;
			Show(image, sprite, onLoaded);
		}

		/// <summary>
		/// An Image destroyed while its image downloaded is left alone.
		/// </summary>
		private static void Show(Image image, Sprite sprite, Action onLoaded)
		{
			if (image != null)
			{
				image.sprite = sprite;
			}
			if (onLoaded != null)
			{
				onLoaded();
			}
		}
	}
}
