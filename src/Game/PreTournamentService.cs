/*
 * Service that holds one tournament together with its leaderboard, objective config and tournament
 * config until cleared. SetTournament stores all four at once and Clear drops them, and HasInfo
 * shows which of the two ran last.
 */
using Sticky.Utils.Services;
using Sticky.Utils.Weave;

namespace Game {
	public class PreTournamentService: IService {
		private Tournament tournament;
		private GameTournamentConfigData tournamentConfig;
		private ObjectiveConfigData objectiveConfig;
		private TimedLeaderboardConfigData leaderboard;
		private bool hasInfo = false;

		public Tournament Tournament { get { return tournament; } }
		public GameTournamentConfigData TournamentConfig { get { return tournamentConfig; } }
		public ObjectiveConfigData ObjectiveConfig { get { return objectiveConfig; } }
		public TimedLeaderboardConfigData Leaderboard { get { return leaderboard; } }
		public bool HasInfo { get { return hasInfo; } }

		public void SetTournament(
			Tournament tournament,
			TimedLeaderboardConfigData leaderboard,
			ObjectiveConfigData objectiveConfigData,
			GameTournamentConfigData tournamentConfigData
			) {
			this.tournament = tournament;
			this.leaderboard = leaderboard;
			this.objectiveConfig = objectiveConfigData;
			this.tournamentConfig = tournamentConfigData;
			// HasInfo does not check the arguments, so after a call with a null argument it is
			// true while the matching getter returns null.
			hasInfo = true;

		}

		public void Clear() {
			tournament = null;
			leaderboard = null;
			objectiveConfig = null;
			tournamentConfig = null;
			hasInfo = false;
		}
	}
}
