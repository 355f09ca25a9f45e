/*
 * Holds one pending progress update for an achievement ID, plus the callbacks waiting on it, and
 * can be written to or read from a data container. Aggregate merges a later update into this one,
 * and ProcessCallbacks answers every waiting caller once.
 */
using System.Collections.Generic;
using Sticky.Utils.Data;
using Sticky.Utils.ErrorHandling;

namespace Sticky.Utils.Weave{

	public class AchievementUpdateData
	{
		public string ID { get { return id; } }
		/// <summary>
		/// Example: progress 0 and increment 3 is an increment; progress 5 and increment 3 is not,
		/// because an absolute progress was recorded.
		/// </summary>
		public bool IsIncrement { get { return progress == 0 && increment > 0; } }
		public int Progress { get { return progress; } }
		public int Increment { get { return increment; } }
		public List<SubmitAchievementProgressHandler> Callbacks { get { return callbacks; } }

        private string id;
		private int progress;
		private int increment;

		private List<SubmitAchievementProgressHandler> callbacks = new List<SubmitAchievementProgressHandler>();

		public AchievementUpdateData(string id, int progress, int increment, SubmitAchievementProgressHandler callback)
		{
			this.id = id;
			this.progress = progress;
			this.increment = increment;

			this.callbacks.Add(callback);
		}

		/// <summary>
		/// Loaded entries start with no callbacks. A missing progress or increment reads as -1.
		/// </summary>
		public AchievementUpdateData(IDataContainer dataContainer)
		{
			this.id = dataContainer.GetString("id", string.Empty);
			this.progress = dataContainer.GetInt("progress", -1);
			this.increment = dataContainer.GetInt("increment", -1);
		}

		public void Aggregate(AchievementUpdateData achievementUpdateData)
		{
			// Keeps the higher absolute progress, but sums the increments. Example: (5, 2) merged
			// with (4, 3) gives progress 5 and increment 5.
			if(achievementUpdateData.progress > this.progress)
			{
				this.progress = achievementUpdateData.progress;
			}

			this.increment += achievementUpdateData.increment;

			this.callbacks.AddRange(achievementUpdateData.Callbacks);
		}

		public void Save(IDataContainer dataContainer)
		{
			dataContainer.Set("id", this.id);
			dataContainer.Set("progress", this.progress);
			dataContainer.Set("increment", this.increment);
		}

		public void ProcessCallbacks(bool success, RequestError error)
		{
            // Copies and clears the list before invoking, so each callback runs once and a
            // callback that adds new callbacks doesn't change the list being iterated.
            List<SubmitAchievementProgressHandler> tempCallbackList = new List<SubmitAchievementProgressHandler>(callbacks);
			callbacks.Clear();

			foreach(SubmitAchievementProgressHandler callback in tempCallbackList)
			{
				callback(success, error);
			}
        }
    }
}
