/*
 * Resolves a cached reward claim into the tournament, leaderboard, tournament config and objective
 * config needed to show that tournament's end, and keeps them for later readers until Stop clears
 * them. AttemptSetRewardClaimData looks up the tournament through TournamentService, then the
 * leaderboard by ID, then both configs through the two config assets given to the constructor. All
 * five fields are replaced together only when every lookup yields a value. Otherwise the stored
 * state stays as it was and an error is logged.
 */
using Sticky.Utils.Weave;
using Sticky.Utils.Flow;
using UnityEngine;
using Logger = Sticky.Utils.Logger;

namespace Game {
	public class TournamentEndedDataService : BasicScopedService {
		private TimedLeaderboardConfigData leaderboard;
		private Tournament tournament;
		private TournamentConfigData tournamentConfigData;
		private ObjectiveConfigData objectiveConfig;
		private RewardClaimData rewardClaimData;
		private ConfigDataTournaments configDataTournaments;
		private ConfigDataObjectives configDataObjectives;
		private TournamentService tournamentService;

		public TournamentEndedDataService(ConfigDataTournaments configDataTournaments, ConfigDataObjectives configDataObjectives, TournamentService tournamentService) : base() {
			this.configDataTournaments = configDataTournaments;
			this.configDataObjectives = configDataObjectives;
			this.tournamentService = tournamentService;
		}

		public TimedLeaderboardConfigData Leaderboard {
			get {
				return leaderboard;
			}
		}
		public Tournament Tournament {
			get {
				return tournament;
			}
		}
		public TournamentConfigData TournamentConfigData {
			get {
				return tournamentConfigData;
			}
		}
		public ObjectiveConfigData ObjectiveConfig {
			get {
				return objectiveConfig;
			}
		}
		public RewardClaimData RewardClaimData {
			get {
				return rewardClaimData;
			}
		}

		public override void Stop() {
			Clear();
		}

		public bool AttemptSetRewardClaimData(RewardClaimData rewardClaimData){
			Tournament tournament = tournamentService.GetTournament(rewardClaimData.TournamentID);
			TimedLeaderboardConfigData leaderboard = null;
			GameTournamentConfigData tournamentConfigData = null;
			ObjectiveConfigData objectiveConfig = null;
			// The leaderboard and configs are looked up only once the tournament exists, since
			// each lookup needs it, and the objective name falls back to the metadata default when
			// the tournament has none.
			if(tournament != null){
				leaderboard = tournament.GetLeaderboard(rewardClaimData.LeaderboardID);
				tournamentConfigData = new GameTournamentConfigData(configDataTournaments.GetConfig(tournament.TournamentConfigID));
				objectiveConfig = configDataObjectives.GetConfig(tournament.GetObjective());
			}
			if(tournament != null && leaderboard != null && tournamentConfigData != null && objectiveConfig != null){
				this.rewardClaimData = rewardClaimData;
				this.tournament = tournament;
				this.leaderboard = leaderboard;
				this.tournamentConfigData = tournamentConfigData;
				this.objectiveConfig = objectiveConfig;
				return true;
			} else {
				// The nested conditions name the first missing piece in lookup order, so a found
				// tournament with an unknown leaderboard ID logs "no leaderboard could be found
				// with that ID."
				Logger.LogError("[Data]", this, "Attempted to show tournament completed reward for tournament ID " + rewardClaimData.TournamentID + " and leaderboard ID " + rewardClaimData.LeaderboardID + " but " +
					((tournament != null) ? (
						(leaderboard != null) ? (
							(tournamentConfigData != null) ? (
								(objectiveConfig != null) ? "something went wrong." : "no objective config could be found."
							) : "no tournament config data could be found."
						) : "no leaderboard could be found with that ID."
					) : "no tournament could be found with that ID."
					)
				);

				return false;
			}
		}

		private void Clear() {
			rewardClaimData = null;
			tournament = null;
			leaderboard = null;
			tournamentConfigData = null;
			objectiveConfig = null;
		}
	}
}
