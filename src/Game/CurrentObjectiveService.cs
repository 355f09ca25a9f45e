/*
 * Holds the objective the game is currently played under, builds objective objects from an
 * objective string, and applies a chosen objective to the level settings. GetObjective maps a
 * string, taken from a tournament or given directly, to a concrete objective class, and reuses the
 * current instance when string, tournament and leaderboard all match. SetObjective stores the
 * result, rebuilds the tournament config data from the objective's tournament or the default, and
 * pushes the level and respawn flag into GameSettingsService. On every Unity update, OnUpdateEvent
 * polls the current objective and asks GameService to celebrate once the goal or time limit is
 * reached while the game is still running.
 */
using System;
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Score;
using Sticky.Utils.Weave;

namespace Game
{
	public class CurrentObjectiveService : IService
	{
		/// <summary>
		/// Starts as the default objective passed in and is replaced only by SetObjective;
		/// GetObjective builds objectives but never assigns this field.
		/// </summary>
		private BaseObjective currentObjective;
		/// <summary>
		/// Kept in step with currentObjective: SetObjective rebuilds it from the objective's
		/// tournament config, or from the default config when the objective has no tournament.
		/// </summary>
		private GameTournamentConfigData currentTournamentConfigData;
		private UnityCallbackService unityCallbackService;
		private GameService gameService;
		private GameSettingsService gameSettingsService;

		/// <summary>
		/// Fallback leaderboard, used only when GetObjective is given neither a tournament nor a
		/// leaderboard.
		/// </summary>
		private LeaderboardConfigData defaultLeaderboard;
		private ConfigDataTournaments configDataTournaments;
		private ConfigDataObjectives configDataObjectives;

		public CurrentObjectiveService (
			BaseObjective defaultObjective, 
			UnityCallbackService unityCallbackService,
			GameService gameService,
			LeaderboardConfigData defaultLeaderboard,
			GameSettingsService gameSettingsService,
			ConfigDataTournaments configDataTournaments,
			ConfigDataObjectives configDataObjectives)
		{
			this.currentObjective = defaultObjective;
			// Starts from the default tournament config, which fits the starting objective as long
			// as it has no tournament.
			this.currentTournamentConfigData = new GameTournamentConfigData (configDataTournaments.GetDefaultConfig ());

			this.configDataTournaments = configDataTournaments;
			this.configDataObjectives = configDataObjectives;

			this.defaultLeaderboard = defaultLeaderboard;
			this.gameSettingsService = gameSettingsService;
			this.gameService = gameService;
			this.unityCallbackService = unityCallbackService;

			// OnUpdateEvent now runs on every update for the life of this service; nothing here
			// unsubscribes it.
			this.unityCallbackService.UpdateEvent += new Action(OnUpdateEvent);
		}

		public BaseObjective CurrentObjective
		{
			get { return currentObjective; }
		}
		public GameTournamentConfigData CurrentTournamentConfigData
		{
			get { return currentTournamentConfigData; }
		}

		/// <summary>
		/// Returns true only for the five objective strings listed here; every other string gives
		/// false.
		/// </summary>
		public bool IsCurrentObjectiveHeightBased()
		{
			string objective = this.CurrentObjective.ObjectiveConfig.Objective; 
			switch (objective)
			{
				case "MostHeightSingleGame":
				case "MostHeightDuringTourney":
				case "ReachHighestLevelInXSeconds":
				case "FastestToLevelX":
				case "ToLevel":
					return true;
			}

			return false;
		}

		public BaseObjective GetObjective(Tournament tournament, LeaderboardConfigData leaderboard)
		{
			// A null tournament yields an empty objective string, which matches no case in the
			// switch below.
			string objectiveString = tournament == null ? string.Empty : tournament.GetObjective();
			return this.GetObjective(objectiveString, tournament, leaderboard);
		}

		public BaseObjective GetObjective(string objective, Tournament tournament = null, LeaderboardConfigData leaderboard = null)
		{
			// Reuses the existing instance, and with it its progress, when the string matches and
			// the tournament and leaderboard are the same references; any difference builds a new
			// objective.
			if (currentObjective.ObjectiveConfig.Objective == objective && currentObjective.AssociatedTournament == tournament && currentObjective.Leaderboard == leaderboard)
			{
				return currentObjective;
			}

			// The default leaderboard applies only when both are missing; a tournament passed with
			// a null leaderboard keeps the null.
			if (leaderboard == null && tournament == null)
			{
				leaderboard = this.defaultLeaderboard;
			}

			// The config is looked up before the switch, so every branch, including the fallback,
			// gets the same config data.
			ObjectiveConfigData objectiveConfigData = this.configDataObjectives.GetConfig(objective);

			switch (objective)
			{
				case "ToLevel":
					return new ToLevelObjective(objectiveConfigData, leaderboard, tournament);
				case "MostHeightSingleGame":
					return new MostHeightReachedObjective(objectiveConfigData, leaderboard, tournament);
				case "FastestToLevelX":
					return new FastestToLevelObjective(objectiveConfigData, gameService, leaderboard, tournament);
				case "FastestToCollectXCoins":
					return new FastestToCollectXCoinsObjective(objectiveConfigData, gameService, leaderboard, tournament);
				case "FastestToKillXEnemies":
					return new FastestToKillXEnemiesObjective(objectiveConfigData, leaderboard, tournament, gameService);
				case "MostKillsInXSeconds":
					return new MostEnemiesKilledInTheTimeLimitObjective(objectiveConfigData, leaderboard, tournament, gameService);
				case "MostKillsEnemyXInYSeconds":
					return new MostEnemiesOfTypeXKilledInTheTimeLimitObjective(objectiveConfigData, leaderboard, tournament, gameService);
				case "ReachHighestLevelInXSeconds":
					return new ReachHighestLevelInXSeconds(objectiveConfigData, leaderboard, tournament, gameService);
				case "MostKissesSingleGame":
					return new KissesInASingleGameObjective(objectiveConfigData, leaderboard, tournament);
				case "FastestToKillEnemyXForYAmount":
					return new FastestToKillXEnemiesInYAmount(objectiveConfigData, gameService, leaderboard, tournament);
				case "FastestToKillXHumanoids":
					return new FastestToKillXHumanoidsObjective(objectiveConfigData, leaderboard, tournament, gameService);
				case "MostBreaksSingleGame":
					return new MostBreakablePlatformsObjective(objectiveConfigData, leaderboard, tournament);
				case "FastestToUseXTrampolines":
					return new FastestToUseXTrampolinesObjective(objectiveConfigData, leaderboard, tournament, gameService);
				case "FastestToJumpThroughXClouds":
					return new FastestToJumpThroughXCloudsObjective(objectiveConfigData, leaderboard, tournament, gameService);
				case "FastestToCollectXHelmets":
					return new FastestToCollectXHelmetsObjective(objectiveConfigData, leaderboard, tournament, gameService);
			}

			// Any string not listed above, such as the empty string from a null tournament,
			// produces a most-height objective.
			return new MostHeightReachedObjective(objectiveConfigData, leaderboard, tournament);
		}

		public void SetObjective(string objective, string levelName, bool shouldRespawnInsteadOfDying = false)
		{
			// GetObjective is called with no tournament and no leaderboard, so unless the current
			// objective already matches, the new one uses the default leaderboard.
			this.SetObjective(this.GetObjective(objective), levelName, shouldRespawnInsteadOfDying);
		}


		public void SetObjective(Tournament tournament, LeaderboardConfigData leaderboard, bool shouldRespawnInsteadOfDying = false)
		{
			// The level name comes from the tournament, or is empty without one; a name that
			// GetLevelSettings cannot resolve falls back to the default level below.
			this.SetObjective(this.GetObjective(tournament, leaderboard), tournament == null ? string.Empty : tournament.GetLevel(), shouldRespawnInsteadOfDying);
		}
		public void SetObjective(BaseObjective newObjective, string levelName, bool shouldRespawnInsteadOfDying = false)
		{
			this.currentObjective = newObjective;
			// Objective and tournament config are replaced together, so
			// CurrentTournamentConfigData always describes the objective just set.
			this.currentTournamentConfigData = newObjective.AssociatedTournament == null ? new GameTournamentConfigData(configDataTournaments.GetDefaultConfig()) : new GameTournamentConfigData(configDataTournaments.GetConfig(newObjective.AssociatedTournament.TournamentConfigID));

			LevelSettings settings = gameSettingsService.GetLevelSettings(levelName);
			if (settings == null)
			{
				settings = gameSettingsService.DefaultLevel; // just to be safe -- setting it to default again if the level doesn't exist
			}
			// The level is applied even when it equals the current one; the respawn flag is set
			// after it.
			gameSettingsService.SetLevel(settings);

			gameSettingsService.SetShouldRespawnInsteadOfDying(shouldRespawnInsteadOfDying);
		}

		public void OnUpdateEvent()
		{
			// The IsGameEnded and IsObjectiveReached guards stop CelebrateObjectiveReached from
			// being called while GameService reports either state.
			if (this.currentObjective is IReachableObjective)
			{
				IReachableObjective rO = this.currentObjective as IReachableObjective;
				if (rO.GoalReached && !this.gameService.IsGameEnded && !this.gameService.IsObjectiveReached)
				{
					this.gameService.CelebrateObjectiveReached();
				}
			}

			// Reaching the time limit is treated as completing the objective, so it triggers the
			// same celebration as a reached goal.
			if (this.currentObjective is ITimeLimitObjective)
			{
				ITimeLimitObjective tLO = this.currentObjective as ITimeLimitObjective;
				if (tLO.TimeLimitReached && !this.gameService.IsGameEnded && !this.gameService.IsObjectiveReached)
				{
					this.gameService.CelebrateObjectiveReached();
				}
			}
		}
	}
}
