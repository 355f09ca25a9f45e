/*
 * Refreshes server-backed state whenever a login or a server ping succeeds, by subscribing to
 * WeaveLoginService.LoggedInEvent and IPingServer.PingCompletedEvent in its constructor. Both
 * handlers return early on failure and otherwise update achievements. The ping handler touches
 * logged-in features only while the user is logged in, while the login handler also fetches
 * tournaments and friends on every successful login.
 */
using Sticky.Utils.NodeCore;
using Sticky.Utils.Server;
using Sticky.Utils.Services;
using Sticky.Utils.Users;
using Sticky.Utils.ErrorHandling;

namespace Sticky.Utils.Weave
{
	public class UpdateStateOnLoginOrGoOnlineService : IService
	{
		
		private AchievementService achievementService;
		private IRewardService rewardService;
		private RuleService ruleService;
		private TournamentService tournamentService;
		private FeedService feedService;
		private FriendsService friendsService;
		private WeaveLoginService weaveLoginService;

		/// <summary>
		/// The ping server is used only to subscribe and is not kept as a field.
		/// </summary>
		public UpdateStateOnLoginOrGoOnlineService(WeaveLoginService weaveLoginService, IPingServer pingServer, AchievementService achievementService, 
		                                           IRewardService rewardService, RuleService ruleService, TournamentService tournamentService,
		                                           FeedService feedService, FriendsService friendsService)
		{
			this.weaveLoginService = weaveLoginService;
			this.achievementService = achievementService;
			this.rewardService = rewardService;
			this.ruleService = ruleService;
			this.tournamentService = tournamentService;
			this.feedService = feedService;
			this.friendsService = friendsService;

			weaveLoginService.LoggedInEvent += OnLoggedInEvent;
			pingServer.PingCompletedEvent += OnPingCompletedEvent;
		}
		
		private void OnPingCompletedEvent(IPingServer instance, bool success, double serverTime)
		{
			if(!success)
			{
				return;
			}

			achievementService.UpdateState();

			if(weaveLoginService.IsLoggedIn)
			{
				feedService.TrySendingCachedPosts();
			}

			// Rewards are fetched at most once per session, as reported by RetrievedThisSession,
			// and only while logged in.
			if(!this.rewardService.RetrievedThisSession && weaveLoginService.IsLoggedIn)
			{
				rewardService.RetrieveAvailableRewards(null);
			}

			// Rules are requested on every successful ping until HasRetrievedRules turns true.
			if(!ruleService.HasRetrievedRules)
			{
				this.ruleService.RetrieveRules();
			}
		}
		
		private void OnLoggedInEvent(bool success, bool wasSilentLogin, RequestError error, IAuthenticationData authenticationData)
		{
			if(!success)
			{
				return;
			}

			achievementService.UpdateState();

			feedService.TrySendingCachedPosts();

			if(!this.rewardService.RetrievedThisSession)
			{
				rewardService.RetrieveAvailableRewards(null);
			}

			// Tournaments are fetched again on every successful login, with no callback.
			tournamentService.RetrieveTournaments(null);

			//always retrieve friends upon login
			friendsService.RetrieveAllFriendData(delegate(bool friendRetrieveSuccess, RequestError friendRetrieveError) {});
		}
	}
}
