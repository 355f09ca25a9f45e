/*
 * Shows the player's rank on the current objective's leaderboard on a result screen. Services are
 * looked up in Awake. In Start, a score request is made only for a logged-in player, and its
 * callback writes the rank into the text element.
 */
using Sticky.Utils;
using UnityEngine;
using Sticky.Utils.Score;
using Sticky.Utils.Weave;
using Sticky.Utils.Services;

namespace Game
{
    public class ShowRankOnResultScreen : MonoBehaviour
    {
        [SerializeField]
        private UIElement elementRankNumber;

        private UIElementTextSetting textRankNumber { get { return elementRankNumber.Get<UIElementTextSetting>(); } }

        WeaveLoginService weaveLoginService;
        ScoreService scoreService;
        CurrentObjectiveService currentObjectiveService;

        protected void Awake()
        {
            weaveLoginService = GlobalServiceLocator.Instance.Get<WeaveLoginService>();
            scoreService = GlobalServiceLocator.Instance.Get<ScoreService>();
            currentObjectiveService = GlobalServiceLocator.Instance.Get<CurrentObjectiveService>();
        }

        protected void Start()
        {
            if (weaveLoginService.IsLoggedIn)
            {
                string leaderboardID = currentObjectiveService.CurrentObjective.Leaderboard.LeaderboardID;

                //call to Service to get score of player (rank is part of score)
                scoreService.GetScores(leaderboardID, (success, error, score) =>
                {
                    // A rank of -1 is shown as "?"; any other rank is prefixed with "#", so rank 7
                    // shows as "#7". When the player is not logged in, the text is left as it was.
                    if (score.Rank != -1)
                        textRankNumber.SetData("#" + score.Rank.ToString());
                    else
                        textRankNumber.SetData("?");
                });
            }
        }
    }
}
