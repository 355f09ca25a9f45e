/*
 * Holds one reward popup's type, its unclaimed items and optional gain data, and round-trips them
 * through data containers. Items are removed one at a time by ClaimItem. Once the list is empty,
 * the instance raises AllRewardsClaimedEvent with itself so an owner can retire it. Save writes
 * the same keys that the container constructor reads.
 */
using System;
using System.Collections.Generic;
using Sticky.Utils.Data;

namespace Sticky.Utils.Weave {
	public class RewardPopupData {
		public readonly string PopupType;

		/// <summary>
		/// Starts with an empty delegate, so it can be raised without a null check even when
		/// nothing is subscribed.
		/// </summary>
		public event Action<RewardPopupData> AllRewardsClaimedEvent = delegate { };
		/// <summary>
		/// Returns a new array copy, so callers cannot change the internal list through it.
		/// </summary>
		public WeaveItem[] Rewards => rewards.ToArray();
		public ItemGainData GainData => gainData;

		private List<WeaveItem> rewards;
		private ItemGainData gainData;

		public RewardPopupData(string popupType, List<WeaveItem> rewards, ItemGainData gainData) {
			PopupType = popupType;
			this.rewards = rewards;
			this.gainData = gainData;
		}

		public RewardPopupData(IDataContainer dataContainer) {
			PopupType = dataContainer.GetString("popupType", string.Empty);

			var rewardsList = new List<WeaveItem>();

			var rewardContainers = dataContainer.GetDataContainerArray("rewards");
			foreach (var reward in rewardContainers) {
				// A missing itemType loads as an empty string and a missing quantity loads as -1.
				rewardsList.Add(new WeaveItem(reward.GetString("itemType", string.Empty),
					reward.GetInt("quantity", -1)));
			}

			rewards = rewardsList;

			if (dataContainer.ContainsKey("gainData")) {
				gainData = new ItemGainData(dataContainer.GetDataContainer("gainData"));
			}
		}

		public void ClaimItem(WeaveItem weaveItem) {
			rewards.Remove(weaveItem);

			// This also fires when the list was already empty, because Remove then changes nothing
			// and the count is still 0.
			if (rewards.Count == 0) {
				AllRewardsClaimedEvent(this);
			}
		}

		public DataContainer Save() {
			var dataContainer = new DataContainer();
			dataContainer.Set("popupType", PopupType);

			var rewardContainers = new DataContainer[rewards.Count];
			for (var i = 0; i < rewards.Count; ++i) {
				var reward = Rewards[i];
				rewardContainers[i] = new DataContainer();
				rewardContainers[i].Set("itemType", reward.ItemType);
				rewardContainers[i].Set("quantity", reward.Quantity);
			}

			dataContainer.Set("rewards", rewardContainers);

			if (gainData != null) {
				var gainDataContainer = new DataContainer();
				gainData.Save(gainDataContainer);
				dataContainer.Set("gainData", gainDataContainer);
			}

			return dataContainer;
		}
	}
}
