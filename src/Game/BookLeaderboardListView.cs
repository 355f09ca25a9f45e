using UnityEngine;
using UnityEngine.UI;
using Sticky.Utils.Injection;
using Sticky.Utils.Services;
using Sticky.Utils.Score;
using Sticky.Utils;
using Logger = Sticky.Utils.Logger;

namespace Game
{
	/// <summary>
	/// Book leaderboard: the top three go to fixed podium slots, and the list shows a window around
	/// the player.
	/// </summary>
	public class BookLeaderboardListView : LeaderboardListView
	{
		[SerializeField]
		private ScoreRewardElementV4 firstPlace = null;

		[SerializeField]
		private ScoreRewardElementV4 secondPlace = null;

		[SerializeField]
		private ScoreRewardElementV4 thirdPlace = null;

		private bool retrievedScoresAroundPlayer = false;
		private int playerRank = -1;

		protected override void SetScore(UserScore userScore)
		{
			// Move leaderboard entries to specific slot windows based on rank (1, 2, or 3)
			if (userScore.Rank == 1)
				firstPlace.SetForScore(userScore, timeIsScore, avatarIconService);
			else if (userScore.Rank == 2)
				secondPlace.SetForScore(userScore, timeIsScore, avatarIconService);
			else if (userScore.Rank == 3)
				thirdPlace.SetForScore(userScore, timeIsScore, avatarIconService);
			
			// Post show scores:
			// If player was top 3, show entries 1, 2, and 3
			// If player was out of top 3, show top 3, player, player above, and player below
			if (retrievedScoresAroundPlayer == true)
			{
				// When the player is rank 1 the list shows ranks 1 to 3; otherwise it shows the
				// player's rank plus one above and one below, e.g. rank 10 shows 9, 10 and 11.
				if (playerRank == 1 &&
				    (userScore.Rank == 1 || userScore.Rank == 2 || userScore.Rank == 3)||
				    playerRank != 1 && 
				    (userScore.Rank == playerRank || userScore.Rank == playerRank + 1 || userScore.Rank == playerRank - 1))
					base.SetScore(userScore);
			}
			// Pre show scores:
			// Use base functionality
			else
			{
				// Before scores around the player are retrieved, the login prompt shows for
				// logged-out users and the no-scores object for the rest.
				if (scoreService.LoginService.IsLoggedIn == false)
					loginElement.SetActive(true);
				else
					noScoresGO.SetActive(true);
			}
		}
		
		protected override void SetRetrievedScores(HighscoreData retrievedTopScore, HighscoreData retrievedPlayerScore)
		{
			playerRank = retrievedPlayerScore == null ? -1 : retrievedPlayerScore.Rank;
			// Scores count as retrieved around the player when the player has a real rank, or when
			// the top score's user rank is 2 or better.
			retrievedScoresAroundPlayer = (retrievedPlayerScore != null && retrievedPlayerScore.Rank != -1) ||
							      (retrievedTopScore != null && retrievedTopScore.UserScore != null && retrievedTopScore.UserScore.Rank <= 2);

			// Runs after the flags are set so the SetScore calls from the base class see the new
			// state.
			base.SetRetrievedScores(retrievedTopScore, retrievedPlayerScore);
		}
	}
}
