/*
 * Every frame, this reads four session stats from the StatLogger and writes them into four Text
 * labels. The logger is fetched once in Awake, so Update relies on Awake having run first.
 */
using UnityEngine;
using UnityEngine.UI;
using Sticky.Utils.Services;
using Sticky.Utils.Tracking;

namespace Game
{
    public class ScoreUpdater : MonoBehaviour
    {
        [SerializeField]
        private Text textUniquePlatformsTouched = null;

        [SerializeField]
        private Text textCoinsCollected = null;

        [SerializeField]
        private Text textEnemiesKilled = null;

        [SerializeField]
        private Text textHeightReached = null;

        private StatLogger statLogger = null;

        protected void Awake()
        {
            statLogger = GlobalServiceLocator.Instance.Get<StatLogger>();
        }

        protected void Update()
        {
            textUniquePlatformsTouched.text = statLogger.GetStat("UniquePlatform_Touched", "SessionScoreType").ToString();
            textCoinsCollected.text = statLogger.GetStat("CoinsPickedUp", "SessionScoreType").ToString();
            textEnemiesKilled.text = statLogger.GetStat("Enemies_Killed", "SessionScoreType").ToString();
            // Height is formatted with the "0" pattern, so a fractional value is shown rounded to
            // a whole number. The other three stats use default formatting.
            textHeightReached.text = statLogger.GetStat("Height_Reachted", "SessionScoreType").ToString("0");
        }
    }
}
