/*
 * Sets up the level kiss panel: the level number always, then either a maximum state with a
 * collapsed bar when there is no next level, or earned and needed kisses, the kiss icon and a
 * progress bar.
 */
using UnityEngine;

namespace Game
{
    [System.Serializable]
    public class BookLevelKissUI : LevelKissUI
    {
        [SerializeField]
        private float kissFillBottomMargin = 0.06f;

        public override void Initialize()
        {
            base.Initialize();
            levelText.SetVariable("level", this.progressionService.Level.ToString());
            if (progressionService.GetNextLevel() == null)
            {
                kissProgressBarRect.localScale = new Vector3(1f, Vector3.zero.y, 1f);
                SetMaxKissesAmount();
            }
            else
            {
                SetCurrentKissesAmount(progressionService.GetKissesEarnedTowardsNextLevel());
                float t = progressionService.GetProgressToNextLevel();
                // Progress 0 scales the bar to the 0.06 bottom margin rather than to empty; 0.5
                // gives 0.06 + 0.94 × 0.5 = 0.53.
                kissProgressBarRect.localScale = Vector3.Lerp(new Vector3(1f, kissFillBottomMargin, 1f), Vector3.one, t);
                SetNeededKissesAmount(progressionService.GetKissesRequiredForNextLevelFromPreviousLevel());
                SetIcon(itemLibrary.GetItemConfigByItemType("kiss").ItemSprite);
            }
        }
    }
}
