/*
 * Unity component for the tournament-ended screen. It shows the tournament stored in
 * TournamentEndedDataService and lets the player claim its leaderboard reward. Awake wires the
 * claim button, fetches services from the global locator and fills the title, image and prize
 * list, so the data service must already hold a resolved reward when this object wakes. A claim
 * goes through GameRewardService: success shows a reward popup and may post the result socially,
 * and failure shows an error popup. Moving on is signalled by sending NextEvent on the channel
 * given to RegisterCommunicationChannel.
 */
using UnityEngine;
using UnityEngine.UI;
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using Sticky.Utils.Injection;
using Sticky.Utils.NodeRuntime;
using Sticky.Utils.ErrorHandling;
using System.Collections.Generic;

namespace Game {
	public class TournamentEndedUI : MonoBehaviour, ICommunicant {
		[SerializeField] private UIElement tournamentTitleElement = null;
		[SerializeField] private Image tournamentImage = null;
		[SerializeField] private TournamentEndedLeaderboardListView leaderboardListView = null;
		[SerializeField] protected UIElement claimButtonElement = null;
		bool isClaiming = false;

		UIElementTextSetting tournamentTitleText {
			get {
				return tournamentTitleElement.Get<UIElementTextSetting>();
			}
		}
		protected StickyButton claimButton {
			get {
				return claimButtonElement.Get<StickyButton>();
			}
		}
		
		TournamentEndedDataService tournamentEndedData;
		GameRewardService gameRewardService;
		ErrorPopupService errorPopupService;
		RewardPopupService rewardPopupService;
		GameSocialPostService gameSocialPostService;
		IEventDispatcher communicationChannel;

		protected void Awake() {
			claimButton.onClick.AddListener(OnClaimButtonClicked);

			tournamentEndedData = GlobalServiceLocator.Instance.Get<TournamentEndedDataService>();
			gameRewardService = GlobalServiceLocator.Instance.Get<GameRewardService>();
			errorPopupService = GlobalServiceLocator.Instance.Get<ErrorPopupService>();
			rewardPopupService = GlobalServiceLocator.Instance.Get<RewardPopupService>();
			gameSocialPostService = GlobalServiceLocator.Instance.Get<GameSocialPostService>();
			
			SetLeaderboard();
		}
		public void RegisterCommunicationChannel(IEventDispatcher communicationChannel) {
			this.communicationChannel = communicationChannel;
		}


		private void SetLeaderboard() {
			// A null config means no reward claim has been resolved, or the service was stopped,
			// so the screen is left unfilled.
			if(tournamentEndedData.TournamentConfigData != null) {
				tournamentTitleText.SetData(tournamentEndedData.TournamentConfigData.Title);
				tournamentImage.sprite = tournamentEndedData.TournamentConfigData.Image;

				List<WeaveItem> prizeItems = new List<WeaveItem>();
				// The prizes shown come from the cached reward for the stored leaderboard, not
				// from the claim response, which is used only after claiming.
				RewardClaimData rewardHolder = gameRewardService.GetCachedLeaderboardReward(tournamentEndedData.Leaderboard.LeaderboardID);
				foreach(RewardWeaveItem rewardItem in rewardHolder.Rewards){
					prizeItems.Add(rewardItem.WeaveItem);
				}
				
				leaderboardListView.Initialize(
					prizeItems,
					tournamentEndedData.Leaderboard,
					tournamentEndedData.ObjectiveConfig,
					3, 1, 0,
					false,
					false,
					false,
					false
				);
			}
		}
		

		void OnClaimButtonClicked() {
			// isClaiming drops repeat taps while a claim request is pending, and the callback
			// clears it before handling the result so a retry can start.
			if(!isClaiming){
				Claim();
			}
		}
		void Claim() {
			isClaiming = true;
			gameRewardService.ClaimLeaderboardRewards(tournamentEndedData.Leaderboard.LeaderboardID, (success, error, reward) => {
				isClaiming = false;
				RetrievedReward(success, error, reward);
			});
		}
		void RetrievedReward(bool success, RequestError error, GameRewardClaimData reward) {
			if(success){
				List<WeaveItem> prizeItems = new List<WeaveItem>();
				foreach(ItemData item in reward.GameItems){
					prizeItems.Add(new WeaveItem(item.ItemType, item.Quantity));
				}
				rewardPopupService.ShowRewardDialog(() => {
					// If this object does not exists, it means a layer was probably deactivated. We will not proceed as this is bad.
					if(!this){
						return;
					}
					communicationChannel.Invoke(new NextEvent ());
				},
					new ItemGainData("TOURNAMENT", false, tournamentEndedData.Tournament.ID),
					prizeItems.ToArray()
				);

				// Post the tournament result to social networks only if the player has a rank.
				if(leaderboardListView.GlobalPlayerRank >= 0) {
					// Only the first granted item is reported, so this path expects GameItems to
					// hold at least one entry.
					gameSocialPostService.SendTournamentWonMessage(tournamentEndedData.Tournament, leaderboardListView.GlobalPlayerRank, 
					    leaderboardListView.GlobalPlayerScore, reward.GameItems[0].ItemType, 
					    reward.GameItems[0].Quantity);
				}
			}
			if(!success){
				errorPopupService.ShowErrorDialog(error, (errorResolved, activator) => {
					// A resolved error retries the whole claim, and an unresolved
					// REWARD_ALREADY_CLAIMED still advances the flow. Any other unresolved error
					// leaves the screen in place.
					if(errorResolved){
						Claim();
					} else if(error.ErrorType == "REWARD_ALREADY_CLAIMED"){
						communicationChannel.Invoke<NextEvent>(new NextEvent());
					}
				}, "ANY");
			}
		}
	}
}
