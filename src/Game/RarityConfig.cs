/*
 * Maps rarity type strings to sprites. RarityConfigData pairs a serialized rarity type with its
 * sprite. RarityLibrary, a ScriptableObject service, searches its list for a rarity type and
 * returns the first listed entry that matches.
 */
using Sticky.Utils;
using UnityEngine;
using System.Collections.Generic;
using Sticky.Utils.Services;
using System;
using SLinq;

namespace Game
{
	[Serializable]
	public class RarityConfigData
	{
		[SerializeField][ConstantTag(typeof(string), typeof(RarityType))]private string rarityType;
		[SerializeField]private Sprite raritySprite;

		public string RarityType
		{
			get { return rarityType; }
		}

		public Sprite RaritySprite
		{
			get { return raritySprite; }
		}
	}

	public class RarityLibrary : ScriptableObject, IService
	{
		[SerializeField]private List<RarityConfigData> rarityConfigList;

		public RarityConfigData GetRarityConfigForType(string rarityType)
		{
			RarityConfigData rarityConfig = rarityConfigList.Where(x => x.RarityType == rarityType).FirstOrDefault();

			return rarityConfig;
		}
	}
}
