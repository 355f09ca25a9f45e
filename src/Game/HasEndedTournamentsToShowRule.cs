/*
 * Node rule that is valid while the reward service reports cached tournament rewards. On
 * deactivation it hands those cached rewards in order to TournamentEndedDataService and stops at
 * the first one whose tournament data resolves, so that service then holds that reward's data.
 */
using UnityEngine;
using Sticky.Utils.NodeCore;
using Sticky.Utils.Injection;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;

namespace Game {
	public class HasEndedTournamentsToShowRule : Rule, ILocatorInteractor {
		IRewardService rewardService;
		TournamentEndedDataService tournamentEndedData;

		public override bool Valid {
			get {
				return rewardService.HasCachedTournamentRewards();
			}
		}

		public void RegisterLocator(IServiceLocator locator) {
			rewardService = locator.Get<IRewardService>();
			tournamentEndedData = locator.Get<TournamentEndedDataService>();
		}

		public override void OnDeactivate(){
			base.OnDeactivate();
			if(rewardService.HasCachedTournamentRewards()){
				bool attemptSuccess = false;
				// We have to attempt to find a tournament we have data for.
				foreach(RewardClaimData rewardClaimData in rewardService.GetCachedTournamentRewards()){
					// A failed attempt leaves the data service's earlier contents untouched.
					attemptSuccess = tournamentEndedData.AttemptSetRewardClaimData(rewardClaimData);
					if(attemptSuccess) { break; }
				}
			}
		}
	}
}
