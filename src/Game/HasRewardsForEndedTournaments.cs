/*
 * Node rule that is valid exactly when the reward service reports cached tournament rewards, and
 * it only reads that state without changing anything.
 */
using UnityEngine;
using Sticky.Utils.NodeCore;
using Sticky.Utils.Injection;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;

namespace Game {
	public class HasRewardsForEndedTournaments : Rule, ILocatorInteractor {
		IRewardService rewardService;

		public override bool Valid {
			get {
				return rewardService.HasCachedTournamentRewards();
			}
		}

		public void RegisterLocator(IServiceLocator locator) {
			rewardService = locator.Get<IRewardService>();
		}
	}
}
