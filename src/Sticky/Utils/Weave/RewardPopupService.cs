/*
 * Tracks the reward popups whose items are not all claimed, plus the most recently shown one, and
 * saves both to a local data packet after every change. Popups come from stored data at
 * construction or from ShowRewardDialog. Each one gets OnAllRewardsClaimedEvent attached, so
 * emptying its items leads into SetRewardClaimed, which drops it, saves and raises
 * RewardClaimedEvent. The factory supplies the packet stored under rewardPopupData.
 */
using System;
using System.Collections.Generic;
using Sticky.Utils.Data;
using Sticky.Utils.Flow;
using Sticky.Utils.NodeRuntime;
using Sticky.Utils.Services;

namespace Sticky.Utils.Weave {
	public class RewardPopupService : IService {
		public delegate void RewardClaimedHandler(RewardPopupData popupData);
		public event RewardClaimedHandler RewardClaimedEvent;

		public List<RewardPopupData> Rewards => rewards;
		public RewardPopupData LastPopupReward => lastPopupReward;

		private List<RewardPopupData> rewards = new List<RewardPopupData>();
		private RewardPopupData lastPopupReward;
		private LocalDataManager localDataManager;
		private DataPacket rewardData;
		private PopupService popupService;

		public RewardPopupService(LocalDataManager localDataManager, DataPacket rewardData, PopupService popupService) {
			this.localDataManager = localDataManager;
			this.rewardData = rewardData;
			this.popupService = popupService;

			// Defaults to an empty array, so a packet with no saved entry restores no popups.
			var rewardContainers = this.rewardData.GetDataContainerArray("pendingRewards", new DataContainer[0]);
			foreach (var rewardContainer in rewardContainers) {
				var rewardPopup = new RewardPopupData(rewardContainer);
				rewardPopup.AllRewardsClaimedEvent += OnAllRewardsClaimedEvent;
				rewards.Add(rewardPopup);
			}

			if (this.rewardData.ContainsKey("lastPopupReward")) {
				// Built from its own stored container, so it is a separate object from the
				// matching entry in rewards.
				lastPopupReward = new RewardPopupData(this.rewardData.GetDataContainer("lastPopupReward"));
			}
		}

		public void SetRewardClaimed(RewardPopupData reward) {
			// A popup that is not in the list is ignored, so a second claim of the same popup
			// neither saves nor raises the event again.
			if (!rewards.Contains(reward)) {
				return;
			}

			reward.AllRewardsClaimedEvent -= OnAllRewardsClaimedEvent;
			rewards.Remove(reward);

			if (lastPopupReward == reward) {
				lastPopupReward = null;
			}

			// Saving comes before the event, so listeners see the popup already gone from the
			// stored pending list.
			Save();

			RewardClaimedEvent?.Invoke(reward);
		}

		public void ShowRewardDialog(Action closeCallback, ItemGainData gainData, params WeaveItem[] items) {
			ShowRewardDialog("ITEM_REWARD_POPUP", closeCallback, gainData, items);
		}

		public void ShowRewardDialog(string popupType, ItemGainData gainData, params WeaveItem[] items) {
			ShowRewardDialog(popupType, null, gainData, items);
		}

		public void ShowRewardDialog(string popupType, Action closeCallback, ItemGainData gainData, params WeaveItem[] items) {
			var rewardPopup = new RewardPopupData(popupType, new List<WeaveItem>(items), gainData);
			// The popup is registered and saved before the dialog opens, so it is already in the
			// stored pending list while it is showing.
			rewards.Add(rewardPopup);
			lastPopupReward = rewardPopup;
			rewardPopup.AllRewardsClaimedEvent += OnAllRewardsClaimedEvent;

			Save();

			ShowRewardDialog(popupType, rewardPopup, closeCallback);
		}

		private void ShowRewardDialog(string popupType, RewardPopupData rewardData, Action closeCallback) {
			// Each time the dialog closes, it reopens with the same type while any items remain.
			// closeCallback runs only once the popup's items are empty.
			popupService.ShowDialog(popupType, (LayerActivator a) => {
				// if all rewards are claimed, we don't want to show again, so let's invoke the callback
				if (rewardData.Rewards.Length > 0) {
					ShowRewardDialog(popupType, rewardData, closeCallback);
				} else {
					closeCallback?.Invoke();
				}
			}, "ANY");
		}

		private void Save() {
			var rewardContainers = new List<DataContainer>();

			foreach (var reward in rewards) {
				rewardContainers.Add(reward.Save());
			}

			rewardData.Set("pendingRewards", rewardContainers.ToArray());

			// Once the last popup is claimed its stored value is removed, so it does not reload.
			if (lastPopupReward != null) {
				rewardData.Set("lastPopupReward", lastPopupReward.Save());
			} else {
				rewardData.RemoveKey("lastPopupReward");
			}

			localDataManager.Save(rewardData);
		}

		/// <summary>
		/// Sends a popup's own completion event down the same path as an explicit claim.
		/// </summary>
		private void OnAllRewardsClaimedEvent(RewardPopupData rewardData) {
			SetRewardClaimed(rewardData);
		}
	}

	public class RewardPopupServiceFactory : IServiceFactory<RewardPopupService> {
		public RewardPopupServiceFactory() {}

		public RewardPopupService Construct(IServiceLocator serviceLocator) {
			var popupService = serviceLocator.Get<PopupService>();
			var localDataManager = serviceLocator.Get<LocalDataManager>();
			var rewardDataPacket = localDataManager.GetDataPacket("rewardPopupData");
			return new RewardPopupService(localDataManager, rewardDataPacket, popupService);
		}
	}
}
