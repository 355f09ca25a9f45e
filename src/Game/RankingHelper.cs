using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.Score;
using Sticky.Utils.Users;

namespace Game
{
    /// Get an array of up to three scores. The first score is always the 1st rank, followed by:
    /// - the 2nd and 3rd ranks, when there is no live player or the live player is in the top three
    /// - the live player and the next worse rank, when a worse rank exists
    /// - otherwise the next better rank and the live player
    public static class RankingHelper
    {
        /// <summary>
        /// Scores[0] must exist; an empty Scores array throws here.
        /// </summary>
        public static UserScore[] GetThreeUserScores(HighscoreData score)
        {
            List<UserScore> scores = new List<UserScore>();

            scores.Add (score.Scores[0]);
            // Takes the top three when there is no live player or the live player is already in
            // them, so the player is never listed twice.
            if(score.UserScore == null || score.Scores[0].User.IsYou == UserBoolValue.TRUE || (score.Scores.Length >= 2 && score.Scores[1].User.IsYou == UserBoolValue.TRUE || score.Scores.Length >= 3 && score.Scores[2].User.IsYou == UserBoolValue.TRUE))
            {
                if(score.Scores.Length > 1)
                {
                    scores.Add(score.Scores[1]);
                }

                if(score.Scores.Length > 2)
                {
                    scores.Add(score.Scores[2]);
                }
            }
            else if (score.WorseThanYou.Length > 0)
            {
                
                // Player followed by the next worse rank, e.g. ranks 1, 17, 18.
                scores.Add(score.UserScore); 
                scores.Add(score.WorseThanYou[0]);
                

            }
            else 
            {

                // Falls back to the next better rank only when more than one better score exists;
                // with just one, that score is rank 1 and already listed, so only two scores are
                // returned.
                if(score.BetterThanYou.Length > 1)
                {
                    scores.Add ((score.BetterThanYou)[score.BetterThanYou.Length - 1]) ;

                }

                scores.Add(score.UserScore);
            }                

            return scores.ToArray();
        }    
    }    
}
