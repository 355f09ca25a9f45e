/*
 * Builds a leaderboard popup from HighscoreData by instantiating row prefabs under scoreRoot and
 * initializing each LeaderboardBar in display order. Either up to seven top scores are listed, or,
 * when the player ranks seventh or lower, the top three, a divider and a short window around the
 * player. The close button destroys the popup's game object.
 */
using UnityEngine;
using Object = UnityEngine.Object;

namespace Sticky.Utils.Weave
{
	public class LeaderboardPopup : MonoBehaviour
	{
		[SerializeField]
		private Transform scoreRoot;
		[SerializeField]
		private GameObject scorePrefab;
		[SerializeField]
		private GameObject dividerPrefab;
		[SerializeField]
		private StickyButton closeButton;

		public void Initialize(Score.HighscoreData scoreData)
		{
			closeButton.onClick.AddListener(OnCloseButtonClickedEvent);

			// hasMoreUsers needs a player score with rank 7 or more. For rank 12 the list shows
			// the top three, a divider, the last BetterThanYou entry, the player, then the first
			// WorseThanYou entry if there is one.
			bool hasMoreUsers = scoreData.UserScore != null && !(scoreData.UserScore.Rank < 7);

			// With fewer than three scores, all of them are shown; the clamp caps the plain list
			// at seven rows.
			int scoresCount = (hasMoreUsers && scoreData.Scores.Length >= 3) ? 3 : scoreData.Scores.Length;

			scoresCount = Mathf.Clamp(scoresCount, 0, 7);
			for (int i = 0; i < scoresCount; i++)
			{
				Score.UserScore userScore = scoreData.Scores[i];

				GameObject scoreObject = Object.Instantiate(scorePrefab);
				scoreObject.transform.SetParent(scoreRoot.transform);
				scoreObject.transform.Reset();
				scoreObject.GetComponent<LeaderboardBar>().Initialize(userScore);
			}

			if (hasMoreUsers)
			{
				GameObject dividerObject = Object.Instantiate(dividerPrefab);
				dividerObject.transform.SetParent(scoreRoot.transform);
				dividerObject.transform.Reset();

				Score.UserScore bestUserScore = scoreData.BetterThanYou[scoreData.BetterThanYou.Length - 1];
				GameObject bestScoreObject = Object.Instantiate(scorePrefab);
				bestScoreObject.transform.SetParent(scoreRoot.transform);
				bestScoreObject.transform.Reset();
				bestScoreObject.GetComponent<LeaderboardBar>().Initialize(bestUserScore);

				Score.UserScore userScore = scoreData.UserScore;
				GameObject usernScoreObject = Object.Instantiate(scorePrefab);
				usernScoreObject.transform.SetParent(scoreRoot.transform);
				usernScoreObject.transform.Reset();
				usernScoreObject.GetComponent<LeaderboardBar>().Initialize(userScore);

				if (scoreData.WorseThanYou != null && scoreData.WorseThanYou.Length > 0)
				{
					Score.UserScore worstUserScore = scoreData.WorseThanYou[0];
					GameObject worstScoreObject = Object.Instantiate(scorePrefab);
					worstScoreObject.transform.SetParent(scoreRoot.transform);
					worstScoreObject.transform.Reset();
					worstScoreObject.GetComponent<LeaderboardBar>().Initialize(worstUserScore);
				}
			}
		}

		private void OnCloseButtonClickedEvent()
		{
			Object.Destroy(gameObject);
		}
	}
}
