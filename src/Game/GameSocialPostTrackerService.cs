/*
 * Turns progression and score events into social posts: each performed level-up is posted with its
 * rewards, and a one-time first-play post goes out when the first "kissLeaderboard" submission is
 * confirmed. The two score handlers stay attached only while noScoreSubmittedYet is true. Both are
 * removed together once a positive score is retrieved or that first submission is confirmed, so
 * the first-play post cannot repeat.
 */
using Sticky.Utils.Services;
using Sticky.Utils.Score;

namespace Game
{
	public class GameSocialPostTrackerService : IService
	{
		private GameSocialPostService postService;
		private ScoreService scoreService;
		private bool noScoreSubmittedYet;

		public GameSocialPostTrackerService(ProgressionService progressionService, GameSocialPostService postService, ScoreService scoreService)
		{
			this.postService = postService;
			this.scoreService = scoreService;

			// A positive local score means the player has played before, so the first-play
			// handlers are never attached; ScoreService gives -1 for no score.
			noScoreSubmittedYet = (scoreService.GetLocalScore("kissLeaderboard") <= 0);

			if(noScoreSubmittedYet)
			{
				scoreService.ScoreRetrievedEvent += new ScoreService.ScoreRetrievedHandler(OnScoreRetrievedEvent);
				scoreService.ScoreSubmittedEvent += OnScoreSubmittedEvent;
			}

			progressionService.LevelUpPerformedEvent += OnLevelUpPerformedEvent;
		}

		private void OnLevelUpPerformedEvent(int level, global::Sticky.Utils.Weave.WeaveItem[] rewards)
		{
			postService.SendLevelUpMessage(level, rewards);
		}

		private void OnScoreSubmittedEvent(string leaderboardID, int score, UserScore returnScore)
		{
			if(noScoreSubmittedYet)
			{
				if(leaderboardID == "kissLeaderboard")
				{
					// The submission counts only when the returned score matches the one sent;
					// otherwise the handlers stay attached for a later submission.
					if(score == returnScore.Score)
					{
						noScoreSubmittedYet = false;
						scoreService.ScoreRetrievedEvent -= OnScoreRetrievedEvent;
						scoreService.ScoreSubmittedEvent -= OnScoreSubmittedEvent;
						postService.SendPlayedGameForTheFirstTimeMessage();
					}
				}
			}
		}

		private void OnScoreRetrievedEvent(HighscoreData score)
		{
			if(score.LeaderboardID == "kissLeaderboard")
			{
				// A positive retrieved score drops both handlers without posting anything.
				if(score.Score > 0)
				{
					noScoreSubmittedYet = false;
					scoreService.ScoreRetrievedEvent -= OnScoreRetrievedEvent;
					scoreService.ScoreSubmittedEvent -= OnScoreSubmittedEvent;
				}
			}
		}
	}
}
