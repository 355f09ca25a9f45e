using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;

namespace Game
{
	/// <summary>
	/// Answers the game's questions about tournaments: their configs, their scores as shown, the
	/// lists the overview shows per slot, and whether a slot is unlocked. A slot unlocks at the
	/// level that the rule "TournamentSlot{slot}UnlockLevel" names (0, the default, is unlocked
	/// from the start), once the player has levelled up to it; the kisses that level takes come
	/// from the progress levels.
	/// </summary>
	public class TournamentHelper : IService
	{
		private readonly TournamentService tournamentService;
		private readonly ConfigDataObjectives configDataObjectives;
		private readonly ConfigDataTournaments configDataTournaments;
		private readonly IRewardService rewardService;
		private readonly RuleService ruleService;
		private readonly ProgressionService progressionService;
		private readonly ProgressLevel[] progressLevels;

		public TournamentHelper(TournamentService tournamentService, ConfigDataObjectives configDataObjectives, ConfigDataTournaments configDataTournaments, IRewardService rewardService, RuleService ruleService, ProgressionService progressionService, ProgressLevel[] progressLevels)
		{
			this.tournamentService = tournamentService;
			this.configDataObjectives = configDataObjectives;
			this.configDataTournaments = configDataTournaments;
			this.rewardService = rewardService;
			this.ruleService = ruleService;
			this.progressionService = progressionService;
			this.progressLevels = progressLevels;
		}

		public GameTournamentConfigData GetTournamentConfig(Tournament tournament)
		{
			return new GameTournamentConfigData(configDataTournaments.GetConfig(tournament.TournamentConfigID));
		}

		public ObjectiveConfigData GetTournamentObjectiveConfig(Tournament tournament)
		{
			return configDataObjectives.GetConfig(tournament.GetObjective());
		}

		public string GetFormattedScore(Tournament tournament, int score)
		{
			return BaseObjective.GetScoreString(GetTournamentObjectiveConfig(tournament).TimeIsScore, score);
		}

		public StringItem GetUpdatedProgress(Tournament tournament, int progress)
		{
			return GetTournamentObjectiveConfig(tournament).GetUpdatedProgress(tournament.MetaData, progress);
		}

		/// <summary>
		/// Levels are as shown (one-based); reaching shown level n takes the kisses of progress level
		/// n - 2, as ProgressionService counts them.
		/// </summary>
		public int GetLevelRequiredToUnlockTourneySlot(Tournament tournament)
		{
			return ruleService.GetIntRule("TournamentSlot" + tournament.GetSlot() + "UnlockLevel", 0).Value;
		}

		public int GetRemainingKissesRequiredToUnlockTourneySlot(Tournament tournament)
		{
			int level = GetLevelRequiredToUnlockTourneySlot(tournament);
			if (level < 2 || progressLevels.Length == 0)
			{
				return 0;
			}
			int kissesRequired = progressLevels[System.Math.Min(level - 2, progressLevels.Length - 1)].TotalKissesRequired;
			return System.Math.Max(kissesRequired - progressionService.GetTotalKissesEarned(), 0);
		}

		public bool CheckIsSlotUnlocked(Tournament tournament)
		{
			return progressionService.Level >= GetLevelRequiredToUnlockTourneySlot(tournament);
		}

		/// <summary>
		/// Ended leaderboards whose reward is cached and known locally.
		/// </summary>
		public List<KeyValuePair<Tournament, TimedLeaderboardConfigData>> GetTournamentLeaderboardsWithPendingRewards()
		{
			List<KeyValuePair<Tournament, TimedLeaderboardConfigData>> pending = new List<KeyValuePair<Tournament, TimedLeaderboardConfigData>>();
			foreach (RewardClaimData rewardClaimData in rewardService.GetCachedTournamentRewards())
			{
				Tournament tournament = tournamentService.GetTournament(rewardClaimData.TournamentID);
				TimedLeaderboardConfigData leaderboard = tournament != null ? tournament.GetLeaderboard(rewardClaimData.LeaderboardID) : null;
				if (leaderboard != null)
				{
					pending.Add(new KeyValuePair<Tournament, TimedLeaderboardConfigData>(tournament, leaderboard));
				}
			}
			return pending;
		}

		public Dictionary<int, List<KeyValuePair<Tournament, TimedLeaderboardConfigData>>> GetAvailableTournamentsPerSlot()
		{
			return GetTournamentsPerSlot(false);
		}

		public Dictionary<int, List<KeyValuePair<Tournament, TimedLeaderboardConfigData>>> GetFutureTournamentsPerSlot()
		{
			return GetTournamentsPerSlot(true);
		}

		/// <summary>
		/// Keyed by the tournament's slot (-1 when it has none), each with its open leaderboard, or
		/// for the future list its first leaderboard still to start.
		/// </summary>
		private Dictionary<int, List<KeyValuePair<Tournament, TimedLeaderboardConfigData>>> GetTournamentsPerSlot(bool future)
		{
			Dictionary<int, List<KeyValuePair<Tournament, TimedLeaderboardConfigData>>> perSlot = new Dictionary<int, List<KeyValuePair<Tournament, TimedLeaderboardConfigData>>>();
			foreach (Tournament tournament in tournamentService.Tournaments)
			{
				TimedLeaderboardConfigData leaderboard = tournament.ActiveOrAvailableLeaderboard;
				if (future)
				{
					TimedLeaderboardConfigData[] futureLeaderboards = tournament.FutureLeaderboards;
					leaderboard = leaderboard == null && futureLeaderboards.Length > 0 ? futureLeaderboards[0] : null;
				}
				if (leaderboard == null)
				{
					continue;
				}
				if (!perSlot.ContainsKey(tournament.GetSlot()))
				{
					perSlot[tournament.GetSlot()] = new List<KeyValuePair<Tournament, TimedLeaderboardConfigData>>();
				}
				perSlot[tournament.GetSlot()].Add(new KeyValuePair<Tournament, TimedLeaderboardConfigData>(tournament, leaderboard));
			}
			return perSlot;
		}
	}
}
