/*
 * Shows a rank as a banner. Ranks covered by the sprite array get their own sprite and no number,
 * while higher ranks get a shared sprite with the rank written as text. The text-only setters
 * leave the sprite unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using Sticky.Utils;
using Sticky.Utils.Score;

namespace Game
{
    public class RankBannerView : MonoBehaviour
    {
        #region Unity Inspector Fields
        [SerializeField]
        private Sprite[] rankSprites;

        [SerializeField]
        private Sprite otherRankSprite;

        [SerializeField]
        private Image bannerImage;

        [SerializeField]
        private UIElement bannerTextElement;

        private UIElementTextSetting bannerText { get { return bannerTextElement.Get<UIElementTextSetting>(); } }
        #endregion

        public void SetFromScore(Sticky.Utils.Score.UserScore score)
        {
            SetFromRank(score.Rank);
        }
        
        /// <summary>
        /// Ranks are 1-based. With three sprites, rank 2 uses rankSprites[1] and hides the text,
        /// while rank 5 uses otherRankSprite and shows "5". Zero or negative ranks return without
        /// changing anything.
        /// </summary>
        public void SetFromRank(int rank)
        {
            if (rank <= 0)
            {
                return;
            }
            
            if (rank <= rankSprites.Length)
            {
                bannerImage.sprite = rankSprites[rank-1];
                // The text element is optional. Every text update checks for it first, so a banner
                // without one only has its sprite changed.
                if (bannerTextElement != null && bannerText != null)
                {
                    bannerText.gameObject.SetActive(false);
                }
            }
            else
            {
                bannerImage.sprite = otherRankSprite;
                if (bannerTextElement != null && bannerText != null)
                {
                    bannerText.SetData(rank.ToString());
                }
            }
        }
        
        public void SetFromString(string stringToDisplay)
        {
            if (bannerTextElement != null && bannerText != null)
            {
                bannerText.SetData(stringToDisplay);
            }
        }

        public void SetData(Sticky.Utils.StringItem localizedData)
        {
            if (bannerTextElement != null && bannerText != null)
            {
                bannerText.SetData(localizedData);
            }
        }
    }
}
