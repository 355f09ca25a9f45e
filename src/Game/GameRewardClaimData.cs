/*
 * Turns Weave reward items into an array of game ItemData, pairing the ItemLibrary config found
 * for each item's type with that item's quantity. One constructor wraps a single reward, and the
 * other converts every reward of a claim. The factory below builds a RewardLibraryService whose
 * only reward library is the locator's ItemLibrary.
 */
using System.Collections.Generic;
using Sticky.Utils.Weave;
using WeaveUI;
using Sticky.Utils.Services;
using Sticky.Utils.ErrorHandling;

namespace Game
{
	public class GameRewardClaimData
	{
		private ItemData[] gameItems;

		public GameRewardClaimData(ItemLibrary itemLibrary, RewardWeaveItem rewardWeaveItem)
		{
			List<ItemData> itemDataList = new List<ItemData>();
			itemDataList.Add(new ItemData(itemLibrary.GetItemConfigByItemType(rewardWeaveItem.WeaveItem.ItemType), rewardWeaveItem.WeaveItem.Quantity));
			gameItems = itemDataList.ToArray();
		}

		public GameRewardClaimData(ItemLibrary itemLibrary, RewardClaimData rewardClaimData)
		{
			List<ItemData> itemDataList = new List<ItemData>();

			// Keeps the claim's reward order; a claim with no rewards yields an empty array.
			foreach(RewardWeaveItem weaveItem in rewardClaimData.Rewards)
			{
				itemDataList.Add(new ItemData(itemLibrary.GetItemConfigByItemType(weaveItem.WeaveItem.ItemType), weaveItem.WeaveItem.Quantity));
			}

			gameItems = itemDataList.ToArray();
		}

		public ItemData[] GameItems
		{
			get { return gameItems; }
		}
	}

	public class GameRewardLibraryServiceFactory : IServiceFactory<IRewardLibraryService>
	{
		public IRewardLibraryService Construct(IServiceLocator serviceLocator)
		{
			return new RewardLibraryService(new IRewardLibrary[] { serviceLocator.Get<ItemLibrary>() });
		}
	}
}
