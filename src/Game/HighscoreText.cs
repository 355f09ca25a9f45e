/*
 * Shows the session height stat as a rounded whole number, polling the shared stat logger every
 * frame.
 */
using UnityEngine;

using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Tracking;

namespace Game
{
    public class HighscoreText : MonoBehaviour
    {
        [SerializeField]
        private UIElement highscoreElement;

        private StatLogger statLogger;
        private UIElementTextSetting highscoreText => highscoreElement.Get<UIElementTextSetting>();
        
        protected void Awake()
        {
            statLogger = GlobalServiceLocator.Instance.Get<StatLogger>();
        }

        protected void Update()
        {
            // Mathf.RoundToInt rounds to the nearest integer, so 12.6 shows as 13; the text is
            // rewritten every frame even when it is unchanged.
            int score = Mathf.RoundToInt(statLogger.GetStat("Height_Reachted", "SessionScoreType"));
            highscoreText.SetData(score.ToString());
        }
    }
}
