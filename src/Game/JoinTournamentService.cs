using System;
using Sticky.Utils.Services;
using Sticky.Utils.Users;
using Sticky.Utils.Weave;

namespace Game
{
	/// <summary>
	/// Joins a tournament's leaderboard by paying its entry fee on the server. Only a logged-in
	/// player can join.
	/// </summary>
	public class JoinTournamentService : IService
	{
		private readonly TournamentService tournamentService;
		private readonly ILoginService loginService;

		public JoinTournamentService(TournamentService tournamentService, ILoginService loginService)
		{
			this.tournamentService = tournamentService;
			this.loginService = loginService;
		}

		public void TryJoinTournament(Tournament tournament, TimedLeaderboardConfigData leaderboard, Action<bool> callback)
		{
			if (!loginService.IsLoggedIn)
			{
				callback(false);
				return;
			}
			tournamentService.AttemptPayEntryFee((tournamentID, leaderboardID, success, error) => callback(success), tournament.ID, leaderboard.LeaderboardID);
		}
	}
}
