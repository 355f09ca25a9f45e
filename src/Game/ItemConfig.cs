/*
 * Describes one item as read-only serialized settings: its type key, category, names, resource
 * paths for its objects and sprites, and its unlock, stacking and rarity flags. The object and
 * sprite getters load from their stored paths on every read. ItemLibrary holds a list of these
 * configs and searches it by ItemType, Category and RarityType.
 */
using System;
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Weave;

namespace Game
{
	[Serializable]
	public class ItemConfig
	{
		[SerializeField, ConstantTag(typeof(string), typeof(ItemType))]
		private string itemType;
		/// <summary>
		/// ItemLibrary compares this key by equality and takes the first match, so two configs with
		/// the same string shadow each other in lookups.
		/// </summary>
		public string ItemType { get { return itemType; } }

		[SerializeField]
		private CategoryType itemCategory;
		public CategoryType Category { get { return itemCategory; } }

		[SerializeField]
		private SerializedString pluralName;
		public SerializedString PluralName { get { return pluralName; } }

		[SerializeField]
		private SerializedString name;
		public SerializedString Name { get { return name; } }

		[SerializeField, WeakResource(typeof(GameObject))]
		private string itemObjectGO;
		public GameObject ItemObject { get { return itemObjectGO.Load<GameObject>(); } }

		[SerializeField, WeakResource(typeof(GameObject))]
		private string itemCustomizationScreenObjectGO;
		public GameObject ItemCustomizationScreenObject { get { return itemCustomizationScreenObjectGO.Load<GameObject>(); } }

		[SerializeField]
		private Sprite itemSprite;

		[SerializeField, WeakResource(typeof(Sprite))]
		private string itemSpriteResource;
		public Sprite ItemSprite { get { return itemSpriteResource.Load<Sprite>(); } }
		
		[SerializeField]
		private Sprite itemSpriteFull;

		[SerializeField, WeakResource(typeof(Sprite))]
		private string itemSpriteFullResource;
		public Sprite ItemSpriteFull { get { return itemSpriteFullResource.Load<Sprite>(); } }
		
		[SerializeField]
		private string itemURL;
		public string ItemURL { get { return itemURL; } }

		[SerializeField]
		private bool isUnlockedByDefault;
		public bool IsUnlockedByDefault { get { return isUnlockedByDefault; } }

		/// <summary>
		/// Defaults to 1. InventoryItem adds this amount once to items that are unlocked by
		/// default, and a value of 0 or below turns that bonus off.
		/// </summary>
		[SerializeField]
		private int unlockedQuantity = 1;
		public int UnlockedQuantity { get { return unlockedQuantity;  } }

		[SerializeField]
		private bool canHaveMultiple;
		public bool CanHaveMultiple { get { return canHaveMultiple; } }

		/// <summary>
		/// When true, the config stands for a whole rarity tier. ItemLibrary picks only these in
		/// GetItemConfigForRarity and leaves them out in GetRandomItemByRarity.
		/// </summary>
		[SerializeField]
		private bool isRarityType;
		public bool IsRarityType { get { return isRarityType;  } }
		
		[SerializeField]
		private RarityType rarityType;
		public RarityType RarityType { get { return rarityType; } }

		/// <summary>
		/// Only the type key is set here, and every other field keeps its initializer, so
		/// UnlockedQuantity is 1 and the flags are false.
		/// </summary>
		public ItemConfig( string itemType )
		{
			this.itemType = itemType;
		}
	}
}
