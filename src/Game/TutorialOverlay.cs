/*
 * Shows timed tutorial hints over gameplay. A tap-to-jump text appears after 10 s without a mouse
 * press, until the player has held the button on more than three frames. After that, a
 * hold-to-jump-higher text appears after 5 s without height progress. Awake hides both texts by
 * zeroing their colours and reads the session height stat; Update then refreshes the stat,
 * advances both idle timers, may start a fade coroutine and counts input. isShowingText, set and
 * cleared by the coroutine, lets only one hint fade at a time, and the overlay destroys its own
 * GameObject once the height stat exceeds 6.
 */
using System.Collections;
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Tracking;
using UnityEngine;

namespace Game
{
    public class TutorialOverlay : MonoBehaviour
    {
        [SerializeField] private UIElement textTapToJump;
        [SerializeField] private UIElement textHoldToJump;
        [SerializeField] private Color inlineTextColor;
        [SerializeField] private Color outlineTextColor;

        private UIElementTextColorSetting outlineColorSettingsTapToJump;
        private UIElementTextColorSetting inlineColorSettingsTapToJump;
        private UIElementTextColorSetting outlineColorSettingsHoldToJump;
        private UIElementTextColorSetting inlineColorSettingsHoldToJump;

        private const float TAP_TO_JUMP_WAIT_TIME = 10f;
        private const float HOLD_TO_JUMP_HIGHER_WAIT_TIME = 5f;

        private float timeWithoutInput;
        private int jumpKnowledgeAccumulator;
        private bool knowsHowToJump;
        private float timeWithoutProgress;
        /// <summary>
        /// Last height value seen; any change to it resets timeWithoutProgress.
        /// </summary>
        private float currentLvl;
        private bool isShowingText;
        private float currentProgress;

        private StatLogger statLogger;

        protected void Awake()
        {
            inlineColorSettingsTapToJump = textTapToJump.Get<UIElementTextColorSetting>("inlineColor");
            outlineColorSettingsTapToJump = textTapToJump.Get<UIElementTextColorSetting>("outlineColor");

            inlineColorSettingsTapToJump.SetData(new Color(0,0,0,0));
            outlineColorSettingsTapToJump.SetData(new Color(0,0,0,0));

            inlineColorSettingsHoldToJump = textHoldToJump.Get<UIElementTextColorSetting>("inlineColor");
            outlineColorSettingsHoldToJump = textHoldToJump.Get<UIElementTextColorSetting>("outlineColor");

            inlineColorSettingsHoldToJump.SetData(new Color(0,0,0,0));
            outlineColorSettingsHoldToJump.SetData(new Color(0,0,0,0));

            statLogger = GlobalServiceLocator.Instance.Get<StatLogger>();
            currentProgress = statLogger.GetStat("Height_Reachted", "SessionScoreType");
            // Starting currentLvl at the current height makes the no-progress timer count from
            // zero instead of resetting on the first frame.
            currentLvl = currentProgress;

            // Only the inline text objects are toggled, here and in FadeInOutText; both texts also
            // start fully transparent.
            inlineColorSettingsTapToJump.gameObject.SetActive(false);
            inlineColorSettingsHoldToJump.gameObject.SetActive(false);

            if (GlobalServiceLocator.Instance.Get<OnboardingService>().GetCurrentStep() != OnboardingStep.Finish)
            {
                // With onboarding unfinished, the idle timer starts at 9 s, so the tap hint
                // appears after about one second instead of ten.
                timeWithoutInput = TAP_TO_JUMP_WAIT_TIME-1;
            }
        }

        protected void Update()
        {
            currentProgress = statLogger.GetStat("Height_Reachted", "SessionScoreType");
            UpdateTimers();
            DisplayTutorial();
            CheckInput();
            // Above a height of 6 the overlay removes itself; at exactly 6 the hold hint no longer
            // starts, but the overlay stays.
            if(currentProgress > 6)
                Destroy(this.gameObject);
        }

        private void UpdateTimers()
        {
            timeWithoutInput = timeWithoutInput + Time.deltaTime;
            // Exact comparison: any change in the stat, however small, restarts the no-progress
            // timer.
            if (currentLvl == currentProgress)
            {
                timeWithoutProgress = timeWithoutProgress + Time.deltaTime;
            }
            else
            {
                timeWithoutProgress = 0;
                currentLvl = currentProgress;
            }
        }

        private void DisplayTutorial()
        {
            if (!knowsHowToJump)
            {
                // Showing the hint does not reset timeWithoutInput, so with no input the tap hint
                // restarts right after each fade cycle (0.5 s in, 3 s hold, 0.75 s out loop).
                if (timeWithoutInput >= TAP_TO_JUMP_WAIT_TIME && !isShowingText)
                {
                    StartCoroutine(FadeInOutText(inlineColorSettingsTapToJump, outlineColorSettingsTapToJump));
                }
            }

            // knowsHowToJump never reverts, so once it is set only this hint can start.
            if (knowsHowToJump && timeWithoutProgress >= HOLD_TO_JUMP_HIGHER_WAIT_TIME)
            {
                if (currentProgress < 6 && !isShowingText)
                {
                    StartCoroutine(FadeInOutText(inlineColorSettingsHoldToJump, outlineColorSettingsHoldToJump));
                }
            }
        }

        private void CheckInput()
        {
            // GetMouseButton is true on every frame the button is held, so a single press held for
            // four frames sets knowsHowToJump (counter 1, 2, 3, 4 > 3).
            if (Input.GetMouseButton(0))
            {
                timeWithoutInput = 0;

                if (!knowsHowToJump)
                {
                    jumpKnowledgeAccumulator++;

                    if (jumpKnowledgeAccumulator > 3)
                    {
                        knowsHowToJump = true;
                    }
                }
            }
        }

        private IEnumerator FadeInOutText(UIElementTextColorSetting inlineColorSettings, UIElementTextColorSetting outlineColorSettings)
        {
            float timeAccumulator = 0;
            // Blocks DisplayTutorial from starting a second fade until this one clears the flag.
            isShowingText = true;
            inlineColorSettings.gameObject.SetActive(true);
            while(timeAccumulator <= 0.5f)
            {
                // Yielding first makes each alpha step use the latest frame time; the last step
                // can overshoot 1, which the block after the loop pins to exactly 1.
                yield return null;
                timeAccumulator = timeAccumulator + Time.deltaTime;
                float alpha = timeAccumulator / 0.5f;

                Color color = inlineTextColor;
                color.a = alpha;
                inlineColorSettings.SetData(color);

                color = outlineTextColor;
                color.a = alpha;
                outlineColorSettings.SetData(color);
            }
            {
                Color color = inlineTextColor;
                color.a = 1;
                inlineColorSettings.SetData(color);

                color = outlineTextColor;
                color.a = 1;
                outlineColorSettings.SetData(color);
            }
            // WaitForSeconds counts scaled time, so the fully visible phase lasts 3 s of game
            // time.
            yield return new WaitForSeconds(3);
            timeAccumulator = 0;
            while(timeAccumulator <= 0.75f)
            {
                yield return null;
                timeAccumulator = timeAccumulator + Time.deltaTime;
                float alpha = 1 - (timeAccumulator / 0.5f);

                Color color = inlineTextColor;
                color.a = alpha;
                inlineColorSettings.SetData(color);

                color = outlineTextColor;
                color.a = alpha;
                outlineColorSettings.SetData(color);
            }
            {
                // Forces alpha to exactly 0, whatever value the fade-out loop stopped at.
                Color color = inlineTextColor;
                color.a = 0;
                inlineColorSettings.SetData(color);

                color = outlineTextColor;
                color.a = 0;
                outlineColorSettings.SetData(color);
            }
            // Clearing the flag lets DisplayTutorial start another hint on a later frame if its
            // timer still qualifies.
            isShowingText = false;
            inlineColorSettings.gameObject.SetActive(false);
        }
    }
}
