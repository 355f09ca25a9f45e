using System.Collections.Generic;
using Sticky.Utils.Data;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Server;

namespace Sticky.Utils.Weave
{
	/// <summary>
	/// The part of an achievement server that does not depend on the backend: progress to send waits
	/// in a queue, one AchievementUpdateData an achievement kept in the data packet, until the server
	/// takes it, so progress made offline goes later. Updates for one achievement are merged while
	/// they wait. A subclass sends and retrieves through its backend.
	/// </summary>
	public abstract class AchievementServerBase : IAchievementServer
	{
		private const string QUEUE = "queue";

		protected readonly LocalDataManager localDataManager;
		protected readonly DataPacket achievementDataPacket;
		protected readonly CoroutineService coroutineService;
		protected readonly ConnectionChecker connectionChecker;
		protected readonly float timeOutTime;

		private readonly Dictionary<string, AchievementUpdateData> queue = new Dictionary<string, AchievementUpdateData>();
		private readonly Dictionary<string, AchievementUpdateData> sending = new Dictionary<string, AchievementUpdateData>();

		protected AchievementServerBase(LocalDataManager localDataManager, DataPacket achievementDataPacket, CoroutineService coroutineService, ConnectionChecker connectionChecker, float timeOutTime)
		{
			this.localDataManager = localDataManager;
			this.achievementDataPacket = achievementDataPacket;
			this.coroutineService = coroutineService;
			this.connectionChecker = connectionChecker;
			this.timeOutTime = timeOutTime;
			foreach (DataContainer saved in achievementDataPacket.GetDataContainerArray(QUEUE, new DataContainer[0]))
			{
				AchievementUpdateData update = new AchievementUpdateData(saved);
				queue[update.ID] = update;
			}
		}

		public void SendAchievementData(string id, int progress, bool isIncrement, SubmitAchievementProgressHandler onCompleteCallback)
		{
			Enqueue(new AchievementUpdateData(id, isIncrement ? 0 : progress, isIncrement ? progress : 0, onCompleteCallback));
			ProcessQueue();
		}

		public void RetrieveAchievementData(RetrieveAchievementsHandler onCompleteCallback)
		{
			PerformRetrieveAchievementData(onCompleteCallback);
		}

		/// <summary>
		/// Sends each waiting update that is not on its way already; a failed one waits again.
		/// </summary>
		public void ProcessQueue()
		{
			foreach (AchievementUpdateData update in new List<AchievementUpdateData>(queue.Values))
			{
				if (sending.ContainsKey(update.ID))
				{
					continue;
				}
				queue.Remove(update.ID);
				sending[update.ID] = update;
				PerformSendAchievementData(update.ID, update.IsIncrement ? update.Increment : update.Progress, update.IsIncrement, (success, error) =>
				{
					sending.Remove(update.ID);
					if (!success)
					{
						Enqueue(update);
					}
					SaveQueue();
					update.ProcessCallbacks(success, error);
				});
			}
		}

		/// <summary>
		/// The increments of this achievement not yet taken by the server.
		/// </summary>
		public int GetQueuedIncrementsUpdates(string id)
		{
			int increments = 0;
			foreach (Dictionary<string, AchievementUpdateData> updates in new[] { queue, sending })
			{
				AchievementUpdateData update;
				if (updates.TryGetValue(id, out update) && update.IsIncrement)
				{
					increments += update.Increment;
				}
			}
			return increments;
		}

		protected abstract void PerformRetrieveAchievementData(RetrieveAchievementsHandler callback);

		protected abstract void PerformSendAchievementData(string id, int progress, bool isIncrement, SubmitAchievementProgressHandler onCompleteCallback);

		private void Enqueue(AchievementUpdateData update)
		{
			AchievementUpdateData waiting;
			if (queue.TryGetValue(update.ID, out waiting))
			{
				waiting.Aggregate(update);
			}
			else
			{
				queue[update.ID] = update;
			}
			SaveQueue();
		}

		private void SaveQueue()
		{
			List<DataContainer> saved = new List<DataContainer>();
			foreach (AchievementUpdateData update in queue.Values)
			{
				DataContainer container = new DataContainer();
				update.Save(container);
				saved.Add(container);
			}
			achievementDataPacket.Set(QUEUE, saved.ToArray());
			localDataManager.Save(achievementDataPacket);
		}
	}
}
