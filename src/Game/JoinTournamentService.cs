using System;
using Sticky.Utils.Services;
using Sticky.Utils.Users;
using Sticky.Utils.Weave;

namespace Game
{
	/// <summary>
	/// Joins a tournament's leaderboard by paying its entry fee on the server. Only a logged-in
	/// player can join; on success the leaderboard becomes the current objective, so the run
	/// that follows plays for it.
	/// </summary>
	public class JoinTournamentService : IService
	{
		private readonly TournamentService tournamentService;
		private readonly ILoginService loginService;
		private readonly CurrentObjectiveService currentObjectiveService;

		public JoinTournamentService(TournamentService tournamentService, ILoginService loginService, CurrentObjectiveService currentObjectiveService)
		{
			this.tournamentService = tournamentService;
			this.loginService = loginService;
			this.currentObjectiveService = currentObjectiveService;
		}

		public void TryJoinTournament(Tournament tournament, TimedLeaderboardConfigData leaderboard, Action<bool> callback)
		{
			if (!loginService.IsLoggedIn)
			{
				callback(false);
				return;
			}
			tournamentService.AttemptPayEntryFee(delegate (string tournamentID, string leaderboardID, bool success, Sticky.Utils.ErrorHandling.RequestError error)
			{
				if (success)
				{
					currentObjectiveService.SetObjective(tournament, leaderboard);
				}
				callback(success);
			}, tournament.ID, leaderboard.LeaderboardID);
		}
	}
}
