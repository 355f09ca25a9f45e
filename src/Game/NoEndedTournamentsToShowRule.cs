/*
 * Node rule that is the inverse of the cached-reward check: it is valid only while the reward
 * service reports no cached tournament rewards.
 */
using UnityEngine;
using Sticky.Utils.NodeCore;
using Sticky.Utils.Injection;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;

namespace Game {
	public class NoEndedTournamentsToShowRule : Rule, ILocatorInteractor {
		IRewardService rewardService;

		public override bool Valid {
			get {
				return !rewardService.HasCachedTournamentRewards();
			}
		}

		public void RegisterLocator(IServiceLocator locator) {
			rewardService = locator.Get<IRewardService>();
		}
	}
}
