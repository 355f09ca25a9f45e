/*
 * Stores the item configs together with per-category prefixes and per-rarity background sprites,
 * and answers lookups over them. Most lookups scan the serialized items list and compare ItemType,
 * Category or RarityType. The random picks filter the list and then call Random on what is left.
 * GetRewardConfigurationForItem turns one config into a RewardConfiguration, and the
 * RewardConfiguration property builds a fresh array of these for every item each time it is read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SLinq;
using Sticky.Utils;
using Sticky.Utils.Services;
using WeaveUI;

namespace Game
{
	/// <summary>
	/// Library containing item and character information
	/// </summary>
	public class ItemLibrary : RewardLibraryBase, IService
	{
		/// <summary>
		/// Pairs a category with its display prefix. GetCategoryPrefix returns the first pair whose
		/// category matches, or null when no pair has that category.
		/// </summary>
		[Serializable]
		class CategoryTypePrefix
		{
			[SerializeField]
			private CategoryType categoryType;
			public CategoryType CategoryType { get { return categoryType; } }

			[SerializeField]
			private SerializedString prefix;
			public SerializedString Prefix { get { return prefix; } }
		}

		[SerializeField]
		private CategoryTypePrefix[] categoryTypePrefixes;

		[SerializeField]
		private List<ItemConfig> items;
		public IEnumerable<ItemConfig> Items { get { return items; } }

		/// <summary>
		/// Pairs a rarity with a background sprite path. The sprite is loaded again on each read.
		/// </summary>
		[Serializable()]
		private class RarityBackground
		{
			[SerializeField]
			private RarityType rarityType;
			public RarityType RarityType { get { return rarityType; } }

			[SerializeField, WeakResource(typeof(Sprite))]
			private string backgroundSpriteResource;
			public Sprite BackgroundSprite { get { return backgroundSpriteResource.Load<Sprite>(); } }


		}
		[SerializeField]
		private RarityBackground[] rarityBackgrounds;

		public override RewardConfiguration[] RewardConfiguration
		{
			get { return GetRewardConfiguration(); }
		}

		public SerializedString GetCategoryPrefix( CategoryType categoryType )
		{
			for ( int i = 0; i < categoryTypePrefixes.Length; i++ )
			{
				if ( categoryTypePrefixes[i].CategoryType == categoryType )
				{
					return categoryTypePrefixes[i].Prefix;
				}
			}

			return null;
		}

		public ItemConfig[] GetCharacters()
		{

			List<ItemConfig> characters = new List<ItemConfig>();
			// GetCharacters and GetTrails build new arrays on each call, keeping the order of the
			// items list.
			foreach (ItemConfig config in items)
			{
				if (config.Category == CategoryType.CHARACTER)
				{
					characters.Add(config);
				}
			}
			return characters.ToArray();
		}

		public ItemConfig[] GetTrails()
		{

			List<ItemConfig> trails = new List<ItemConfig>();
			foreach (ItemConfig config in items)
			{
				if (config.Category == CategoryType.TRAIL)
				{
					trails.Add(config);
				}
			}
			return trails.ToArray();
		}

        public ItemConfig GetItemConfigByItemType(string itemType)
		{
            // Callers below treat a null result as not found, so they return null instead of
            // reading properties.
            ItemConfig item = items.Where(x => x.ItemType == itemType).FirstOrDefault();

			return item;
		}

		public Sprite GetSprite( string itemType )
		{
			ItemConfig config = GetItemConfigByItemType( itemType );

			if ( config != null )
			{
				return config.ItemSprite;
			}

			return null;
		}

		public Sprite GetFullSprite( string itemType )
		{
			ItemConfig config = GetItemConfigByItemType( itemType );

			if ( config != null )
			{
				return config.ItemSpriteFull;
			}

			return null;
		}

		/// <summary>
		/// Given an item type, get its rarity and return the appropriate sprite
		/// </summary>
		/// <param name="itemType">Item type.</param>
		/// <returns>The background for item.</returns>
		public Sprite GetBackgroundForItem(string itemType)
		{
			ItemConfig itemConfig = GetItemConfigByItemType(itemType);

			// Logs an error before returning null, unlike GetSprite and GetFullSprite, which
			// return null without logging.
			if (itemConfig == null)
			{
				Logger.LogError("[Data]", this, "Could not find item config for item of type " + itemType);

				return null;
			}

			return GetBackgroundForRarity(itemConfig.RarityType);
		}

		public Sprite GetBackgroundForRarity(RarityType rarityType)
		{
			// Returns the first background whose rarity matches, or null if none matches.
			for (int i = 0; i < rarityBackgrounds.Length; i++)
			{
				if (rarityBackgrounds[i].RarityType == rarityType)
				{
					return rarityBackgrounds[i].BackgroundSprite;
				}
			}

			return null;
		}

		public ItemConfig[] GetDefaultItems()
		{
			// These are the configs that InventoryItem tops up with UnlockedQuantity.
			return items.Where(x => x.IsUnlockedByDefault == true).ToArray();
		}

		public ItemConfig GetRandomItem()
		{
			// Currency items are never chosen here, but rarity-tier configs can be.
			return items.Where(x => x.Category != CategoryType.CURRENCY).Random();
		}

		public ItemConfig GetRandomItemByRarity(RarityType rarityType)
		{
			// Excludes both currency and rarity-tier configs, so this picks a concrete item of the
			// given rarity. GetItemConfigForRarity below picks only from the rarity-tier configs
			// instead.
			return Items.Where(x => x.Category != CategoryType.CURRENCY && x.RarityType == rarityType && x.IsRarityType == false).Random();
		}

		public ItemConfig GetItemConfigForRarity(RarityType rarityType)
		{
			return Items.Where(x => x.RarityType == rarityType && x.IsRarityType).Random();
		}
		
		public ItemConfig GetItemConfigForItemTypeAndRarity(string itemId, RarityType rarityType)
		{
			// Filters on both item type and rarity, so when item types are unique there is at most
			// one candidate.
			return Items.Where(x => x.RarityType == rarityType && x.ItemType == itemId).Random();
		}
		
        public IEnumerable<ItemConfig> GetConfigsForCategory(params CategoryType[] categories)
        {
            return Items.Where(x => categories.Contains(x.Category));
        }

		public override RewardConfiguration GetRewardConfigurationForItem( string itemID )
		{
			ItemConfig config = GetItemConfigByItemType( itemID );

			if ( config == null )
			{
				return null;
			}
			SerializedString categoryPrefix = GetCategoryPrefix( config.Category );
			// Prefers the full sprite and falls back to the plain sprite when the full one is
			// null.
			Sprite spriteToUse = config.ItemSpriteFull ?? config.ItemSprite;
			return new RewardConfiguration( itemID, spriteToUse, config.ItemURL, categoryPrefix, config.Name );
		}

		/// <summary>
		/// Each entry is rebuilt through a lookup by ItemType. If two configs shared a type, both
		/// entries would describe the first one. Sprites are loaded again on every call.
		/// </summary>
		private RewardConfiguration[] GetRewardConfiguration()
		{
			List<RewardConfiguration> temporaryRewards = new List<RewardConfiguration>();

			foreach ( var item in items )
			{
				temporaryRewards.Add( GetRewardConfigurationForItem( item.ItemType ) );
			}

			return temporaryRewards.ToArray();
		}
	}
}
