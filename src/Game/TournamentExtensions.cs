/*
 * Reads tournament settings from the tournament's metadata container, passing fallback values
 * along: -1 for slot, goal and seconds, an empty level and a default objective name. The enum
 * readers convert only names that EnemyType or BoostType define, so stray strings never reach
 * Enum.Parse.
 */
using System;
using System.Collections.Generic;
using Sticky.Utils.Weave;

namespace Game {
	public static class TournamentExtensions {
		public static int GetSlot(this Tournament tournament) {
			return tournament.MetaData.GetInt("slot", -1);
		}

		public static string GetObjective(this Tournament tournament) {
			return tournament.MetaData.GetString("objective", "MostHeightSingleGame");
		}

		public static int GetIntGoal(this Tournament tournament) {
			return tournament.MetaData.GetInt("goal", -1);
		}

		public static EnemyType GetEnemyType(this Tournament tournament) {
			string enemyType = tournament.MetaData.GetString("enemyType", string.Empty);
			if(string.IsNullOrEmpty(enemyType) || !Enum.GetNames(typeof(EnemyType)).Contains(enemyType)) {
				return EnemyType.NONE;
			}
			return (EnemyType)Enum.Parse(typeof(EnemyType), enemyType);
		}

		public static string GetLevel(this Tournament tournament) {
			return tournament.MetaData.GetString("level", string.Empty);
		}

		public static int GetSeconds(this Tournament tournament) {
			return tournament.MetaData.GetInt("seconds", -1);
		}

		public static BoostType[] GetDisallowedBoosts(this Tournament tournament) {
			List<BoostType> disallowedBoosts = new List<BoostType>();
			// Blank or unknown names are skipped and duplicates are kept, so COIN_MULTIPLIER, an
			// empty string and a name BoostType lacks yield just [COIN_MULTIPLIER].
			string[] boostNames = tournament.MetaData.GetStringArray("disallowedBoosts", null, true);
			foreach(string boostName in boostNames) {
				if(string.IsNullOrEmpty(boostName) || !Enum.GetNames(typeof(BoostType)).Contains(boostName)) {
					continue;
				}
				disallowedBoosts.Add((BoostType)Enum.Parse(typeof(BoostType), boostName));
			}
			return disallowedBoosts.ToArray();
		}
	}
}
