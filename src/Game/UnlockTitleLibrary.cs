/*
 * Maps unlock screens to localized titles, with one lookup by item category and one by item type,
 * the latter used for currency as the Header notes. Both lookups scan unlockTitles in order and
 * return the first matching title, or null when nothing matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;

namespace Game
{
	public class UnlockTitleLibrary : ScriptableObject, Sticky.Utils.Services.IService
	{
		[Serializable]
		private class UnlockTitleData
		{
			[SerializeField]
			private CategoryType categoryType;

			[Header("When category is Currency"), SerializeField, ConstantTag(typeof(string), typeof(ItemType))]
			private string itemType;

			[SerializeField]
			private SerializedString title;

			public CategoryType CategoryType { get { return categoryType; } }
			public string ItemType { get { return itemType; } }
			public SerializedString Title { get { return title; } }
		}

		[SerializeField]
		private List<UnlockTitleData> unlockTitles;

		/// <summary>
		/// For currency, this returns the first currency entry whatever its item type.
		/// GetUnlockTitleBasedOnCurrency is the lookup that tells currencies apart.
		/// </summary>
		public SerializedString GetUnlockTitleBasedOnCategoryType(CategoryType categoryType)
		{
			for (int i = 0; i < unlockTitles.Count; i++)
			{
				if (unlockTitles[i].CategoryType == categoryType)
				{
					return unlockTitles[i].Title;
				}
			}

			return null;
		}

		/// <summary>
		/// Matches on item type alone and ignores the entry's category.
		/// </summary>
		public SerializedString GetUnlockTitleBasedOnCurrency(string itemType)
		{
			for ( int i = 0; i < unlockTitles.Count; i++ )
			{
				if ( unlockTitles[i].ItemType == itemType )
				{
					return unlockTitles[i].Title;
				}
			}

			return null;
		}
    }
}
