using UnityEngine;
using Sticky.Utils.Score;
using Sticky.Utils.Weave;

namespace Game
{
    /// <summary>
    /// Objective for the most kills of the tournament's enemy type within its time limit. The
    /// tournament is read at construction, so it must be non-null.
    /// </summary>
    public class MostEnemiesOfTypeXKilledInTheTimeLimitObjective : TimeLimitStatLoggerObjective
    {
        public MostEnemiesOfTypeXKilledInTheTimeLimitObjective(ObjectiveConfigData objective, LeaderboardConfigData leaderboard, Tournament tournament, GameService gameService) : base("SessionEnemyTypesKilled", new string[] { tournament.GetEnemyType().ToString() }, false, objective, leaderboard, tournament, gameService)
        {

        }
    }
}
