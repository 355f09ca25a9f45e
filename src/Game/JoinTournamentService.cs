using System;
using Sticky.Utils.Services;
using Sticky.Utils.Users;
using Sticky.Utils.Weave;

namespace Game
{
	/// <summary>
	/// Joins a tournament's leaderboard by paying its entry fee on the server, from the inventory. Only
	/// a logged-in player who holds the fee can join.
	/// </summary>
	public class JoinTournamentService : IService
	{
		private readonly TournamentService tournamentService;
		private readonly ILoginService loginService;
		private readonly PayEntryFeeFromInventoryService payEntryFeeService;

		public JoinTournamentService(TournamentService tournamentService, ILoginService loginService, PayEntryFeeFromInventoryService payEntryFeeService)
		{
			this.tournamentService = tournamentService;
			this.loginService = loginService;
			this.payEntryFeeService = payEntryFeeService;
		}

		public void TryJoinTournament(Tournament tournament, TimedLeaderboardConfigData leaderboard, Action<bool> callback)
		{
			if (!loginService.IsLoggedIn || !payEntryFeeService.CanPay(leaderboard))
			{
				callback(false);
				return;
			}
			tournamentService.AttemptPayEntryFee((tournamentID, leaderboardID, success, error) => callback(success), tournament.ID, leaderboard.LeaderboardID);
		}
	}
}
