using Sticky.Utils.Data;
using UnityEngine;

namespace Sticky.Utils.Weave
{
	/// <summary>
	/// The player's progress toward an achievement's goal. Progress counts up to the goal, or, when
	/// lower is better, a result at or under it completes it (0 is no result yet). Once completed it
	/// stays so. Each change raises AchievementUpdatedEvent, which AchievementService saves and sends.
	/// </summary>
	public class Achievement
	{
		public delegate void AchievementUpdatedHandler(Achievement achievement, int progress, bool isIncrement, bool syncToServer = true);

		public event AchievementUpdatedHandler AchievementUpdatedEvent = delegate { };
		public event AchievementCompletedHandler AchievementCompletedEvent = delegate { };

		public string AchievementID { get; private set; }
		public string AppID { get; private set; }
		public AchievementConfig Config { get; private set; }
		public Sprite Image { get; private set; }
		public StringItem Title { get; private set; }
		public StringItem Description { get; private set; }
		public int Goal { get; private set; }
		public int Progress { get; private set; }
		public RewardData Reward { get; private set; }
		public bool HasBeenCompleted { get; private set; }
		public bool IsCrossAppAchievement { get; private set; }
		public bool PerformedInThisApp { get; private set; }

		private bool lowerIsBetter;

		/// <summary>
		/// An achievement saved by Save.
		/// </summary>
		public Achievement(DataContainer data, Sprite image, StringItem title, StringItem description)
			: this(image, data.GetString("id", string.Empty), title, description, data.GetInt("goal", 1), new RewardData(data.GetDataContainer("reward", null, true)), data.GetInt("progress", 0), data.GetString("appID", string.Empty), data.GetBool("isCrossApp", false), data.GetBool("lowerIsBetter", false))
		{
			PerformedInThisApp = data.GetBool("performedInThisApp", !IsCrossAppAchievement);
			HasBeenCompleted = data.GetBool("completed", false);
		}

		public Achievement(AchievementConfig config, bool performedInThisApp)
			: this(config.Image, config.AchievementID, config.Title, config.Description, config.Goal, config.Reward, 0, config.AppID, !performedInThisApp, config.LowerIsBetter)
		{
			Config = config;
		}

		public Achievement(Sprite image, string achievementID, StringItem title, StringItem description, int goal, RewardData reward, int progress, string appID, bool isCrossAppAchievement, bool lowerIsBetter)
		{
			Image = image;
			AchievementID = achievementID;
			Title = title;
			Description = description;
			Goal = goal;
			Reward = reward;
			Progress = progress;
			AppID = appID;
			IsCrossAppAchievement = isCrossAppAchievement;
			PerformedInThisApp = !isCrossAppAchievement;
			this.lowerIsBetter = lowerIsBetter;
			HasBeenCompleted = ReachesGoal();
		}

		/// <summary>
		/// Adds value to the progress, or sets it to value; the progress stops at the goal (a lower-is-better
		/// result is kept as it is) and a completed achievement takes no more. Adding nothing changes nothing
		/// (an increment of 0 would reach the server as a progress of 0).
		/// </summary>
		public void Add(int value, bool set, bool syncToServer)
		{
			if (HasBeenCompleted || (!set && value == 0))
			{
				return;
			}
			int progress = set ? value : Progress + value;
			Progress = lowerIsBetter ? progress : Mathf.Min(progress, Goal);
			AchievementUpdatedEvent(this, value, !set, syncToServer);
			CompleteIfReached(false);
		}

		/// <summary>
		/// Starts the progress again, on the device only.
		/// </summary>
		public void Reset()
		{
			Progress = 0;
			AchievementUpdatedEvent(this, 0, false, false);
		}

		/// <summary>
		/// Saves and sends the progress again.
		/// </summary>
		public void SetDirty()
		{
			AchievementUpdatedEvent(this, Progress, false, true);
		}

		/// <summary>
		/// Takes the settings of the config; a goal it now meets completes it.
		/// </summary>
		public void SetFromConfig(AchievementConfig config, bool performedInThisApp, bool retrievedFromServer)
		{
			Config = config;
			Image = config.Image;
			Title = config.Title;
			Description = config.Description;
			Goal = config.Goal;
			Reward = config.Reward;
			AppID = config.AppID;
			lowerIsBetter = config.LowerIsBetter;
			PerformedInThisApp = performedInThisApp;
			CompleteIfReached(retrievedFromServer);
		}

		/// <summary>
		/// Takes the server's goal and rewards with this progress; completed as the server says.
		/// </summary>
		public void SetFromServerData(AchievementServerData data, int progress, bool completed)
		{
			Goal = data.Goal;
			AppID = data.AppID;
			Progress = progress;
			if (data.Rewards != null && data.Rewards.Length > 0)
			{
				Reward = new RewardData(System.Array.ConvertAll(data.Rewards, reward => reward.WeaveItem), data.Rewards[0].AppID);
			}
			if (completed && !HasBeenCompleted)
			{
				HasBeenCompleted = true;
				AchievementCompletedEvent(this, true);
			}
		}

		public void Save(DataContainer dataContainer)
		{
			dataContainer.Set("id", AchievementID);
			dataContainer.Set("appID", AppID);
			dataContainer.Set("goal", Goal);
			dataContainer.Set("progress", Progress);
			dataContainer.Set("completed", HasBeenCompleted);
			dataContainer.Set("isCrossApp", IsCrossAppAchievement);
			dataContainer.Set("performedInThisApp", PerformedInThisApp);
			dataContainer.Set("lowerIsBetter", lowerIsBetter);
			if (Reward != null)
			{
				Reward.Save(dataContainer.GetDataContainer("reward", null, true));
			}
		}

		private bool ReachesGoal()
		{
			return lowerIsBetter ? Progress > 0 && Progress <= Goal : Progress >= Goal;
		}

		private void CompleteIfReached(bool retrievedFromServer)
		{
			if (!HasBeenCompleted && ReachesGoal())
			{
				HasBeenCompleted = true;
				AchievementCompletedEvent(this, retrievedFromServer);
			}
		}
	}
}
