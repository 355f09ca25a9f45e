using System;
using UnityEngine.SocialPlatforms;

namespace Sticky.Utils.Social {
	/// <summary>
	/// A service that offers social platform calls. It authenticates, creates achievements and
	/// leaderboards, loads achievement descriptions, achievements, scores and users, reports
	/// progress and scores, and opens the achievement and leaderboard screens. Loads and reports
	/// answer through callbacks, while Active and LocalUser expose the platform and the local user.
	/// </summary>
	public interface ISocialService : Sticky.Utils.Services.IService {
		ISocialPlatform Active { get; }
        ILocalUser LocalUser { get; }

        void Authenticate (Action<bool> callback);
        IAchievement CreateAchievement ();
        ILeaderboard CreateLeaderboard ();
        void LoadAchievementDescriptions (Action<IAchievementDescription []> callback);
        void LoadAchievements (Action<IAchievement[]> callback);
        void LoadScores (string leaderboardID, Action<IScore []> callback);
        void LoadUsers (string [] userIDs, Action<IUserProfile []> callback);
        void ReportProgress (string achievementID, double progress, Action<bool> callback);
        void ReportScore (long score, string leaderboardID, Action<bool> callback);
        void ShowAchievementsUI ();
        void ShowLeaderboardUI ();
	}
}
