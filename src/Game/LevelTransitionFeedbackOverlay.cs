/*
 * Shows a fading banner naming the lady each time a LadyKissedEvent arrives on GlobalEvents. Awake
 * subscribes, caches the text element's text setting and two color settings, and hides the text.
 * The event handler fills in the name and starts the ShowText coroutine, which fades both text
 * colors in, holds, fades them out and hides the text again. The text's active state doubles as
 * the "already showing" flag.
 */
using System.Collections;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace Game
{
    public class LevelTransitionFeedbackOverlay : MonoBehaviour
    {
        [SerializeField]
        private UIElement text;

        [SerializeField]
        private float fadeInTime = 0.25f;

        [SerializeField]
        private float stayTime = 1;

        [SerializeField]
        private float fadeOutTime = 0.5f;

        /// <summary>
        /// Only the RGB parts of the two colors are kept; ShowText writes its own alpha into copies
        /// of them, which leaves these fields unchanged because Color is a struct.
        /// </summary>
        [SerializeField]
        private Color inlineTextColor;

        [SerializeField]
        private Color outlineTextColor;

        private UIElementTextSetting textSettings;
        private UIElementTextColorSetting outlineColorSettings;
        private UIElementTextColorSetting inlineColorSettings;
        private LadyLibrary ladyLibrary;

        protected void Awake()
        {
            GlobalServiceLocator.Instance.Get<GlobalEvents>().Subscribe<LadyKissedEvent>(OnLadyKissedEvent);
            ladyLibrary = GlobalServiceLocator.Instance.Get<LadyLibrary>();

            textSettings = text.Get<UIElementTextSetting>(null);
            inlineColorSettings = text.Get<UIElementTextColorSetting>("inlineColor");
            outlineColorSettings = text.Get<UIElementTextColorSetting>("outlineColor");
            textSettings.gameObject.SetActive(false);
        }

        protected void OnDestroy()
        {
            GlobalServiceLocator.Instance.Get<GlobalEvents>().Unsubscribe<LadyKissedEvent>(OnLadyKissedEvent);
        }

        private void OnLadyKissedEvent(LadyKissedEvent evt)
        {
            // The name is updated even mid-display, but a coroutine starts only while the text is
            // hidden, so rapid events change the shown name without restarting the fade.
            textSettings.SetVariable("lady", ladyLibrary.GetLadyConfig(evt.Lady).LadyName);
            if (!textSettings.gameObject.activeSelf)
                StartCoroutine(ShowText());
        }

        private IEnumerator ShowText()
        {
            textSettings.gameObject.SetActive(true);

            var timeAccumulator = 0.0f;
            // Alpha is elapsed time over fadeInTime, applied after the first yield. With
            // fadeInTime 0.25 and 0.1 s frames the alphas are 0.4, 0.8 and 1.2, so the value can
            // overshoot 1 before the loop exits.
            while(timeAccumulator <= fadeInTime)
            {
                yield return null;

                timeAccumulator += Time.deltaTime;
                float alpha = timeAccumulator / fadeInTime;

                Color color = inlineTextColor;
                color.a = alpha;
                inlineColorSettings.SetData(color);

                color = outlineTextColor;
                color.a = alpha;
                outlineColorSettings.SetData(color);
            }

            // Pins alpha to exactly 1 after any overshoot from the loop.
            Color cColor = inlineTextColor;
            cColor.a = 1;
            inlineColorSettings.SetData(cColor);

            cColor = outlineTextColor;
            cColor.a = 1;
            outlineColorSettings.SetData(cColor);

            yield return new WaitForSeconds(stayTime);

            timeAccumulator = 0.0f;
            while (timeAccumulator <= fadeOutTime)
            {
                yield return null;

                timeAccumulator += Time.deltaTime;
                // Mirrors the fade-in; the last frame can go below 0, which the values set after
                // the loop correct.
                float alpha = 1 - timeAccumulator / fadeOutTime;

                Color color = inlineTextColor;
                color.a = alpha;
                inlineColorSettings.SetData(color);

                color = outlineTextColor;
                color.a = alpha;
                outlineColorSettings.SetData(color);
            }

            Color iColor = inlineTextColor;
            iColor.a = 0;
            inlineColorSettings.SetData(iColor);

            Color oColor = outlineTextColor;
            oColor.a = 0;
            outlineColorSettings.SetData(oColor);

            // Hiding the text lets OnLadyKissedEvent start the next display.
            textSettings.gameObject.SetActive(false);
        }
    }
}
