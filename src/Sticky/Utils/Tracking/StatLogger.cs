using System.Collections.Generic;
using Sticky.Utils.Data;
using Sticky.Utils.Services;

namespace Sticky.Utils.Tracking
{
	/// <summary>
	/// Keeps the game's stats: an amount for each id within a type ("CoinsPickedUp" of
	/// "SessionScoreType"). They live in the "stats" data packet, written when Save is called.
	/// </summary>
	public class StatLogger : IService
	{
		public event StatChangedHandler StatChangedEvent = delegate { };

		private readonly LocalDataManager localDataManager;
		private readonly DataPacket stats;

		public StatLogger()
		{
			localDataManager = GlobalServiceLocator.Instance.Get<LocalDataManager>();
			stats = localDataManager.GetDataPacket("stats", true);
		}

		/// <summary>
		/// Adds amount to the stat, or sets it to amount when overwrite is true.
		/// </summary>
		public void Log(string id, string type, float amount, bool overwrite = false)
		{
			float oldAmount = GetStat(id, type);
			float newAmount = overwrite ? amount : oldAmount + amount;
			stats.GetDataContainer(type, null, true).Set(id, newAmount);
			StatChangedEvent(id, type, oldAmount, newAmount);
		}

		/// <summary>
		/// A stat never logged is 0.
		/// </summary>
		public float GetStat(string id, string type)
		{
			DataContainer ofType = stats.GetDataContainer(type);
			return ofType == null ? 0f : ofType.GetFloat(id, 0f);
		}

		/// <summary>
		/// A copy of the stats of this type, by id.
		/// </summary>
		public Dictionary<string, float> GetStatsOfType(string type)
		{
			Dictionary<string, float> ofType = new Dictionary<string, float>();
			DataContainer container = stats.GetDataContainer(type);
			if (container != null)
			{
				foreach (string id in container.GetKeys())
				{
					ofType[id] = container.GetFloat(id, 0f);
				}
			}
			return ofType;
		}

		public float GetTotalForStatsOfType(string type)
		{
			float total = 0f;
			foreach (float amount in GetStatsOfType(type).Values)
			{
				total += amount;
			}
			return total;
		}

		public void ResetAllStatsOfType(string type)
		{
			stats.RemoveKey(type);
		}

		public void Save()
		{
			localDataManager.Save(stats);
		}
	}
}
