using System;
using System.Collections.Generic;
using Sticky.Utils.Services;
using UnityEngine;

namespace Sticky.Utils.Localization
{
	/// <summary>
	/// The game's texts by category and key, read from its asset. A key it does not hold translates to
	/// the key itself.
	/// </summary>
	public class LocalizationService : ScriptableObject, IService
	{
		[Serializable]
		private class Entry
		{
			public string category;
			public string key;
			public string text;
		}

		[SerializeField]
		private Entry[] texts = new Entry[0];

		private Dictionary<string, string> translations;

		/// <summary>
		/// Raised when the texts are loaded. They load with the asset, so LoadingFinished is true by the time
		/// the locator hands the service out.
		/// </summary>
		public event Action OnLocalizationLoaded;

		public bool LoadingFinished
		{
			get { return translations != null; }
		}

		private void OnEnable()
		{
			translations = new Dictionary<string, string>();
			foreach (Entry entry in texts)
			{
				translations[entry.category + "/" + entry.key] = entry.text;
			}
			if (OnLocalizationLoaded != null)
			{
				OnLocalizationLoaded();
			}
		}

		public string Translate(string category, string key)
		{
			string text;
			return translations.TryGetValue(category + "/" + key, out text) ? text : key;
		}
	}
}
