/*
 * Shows a boost's description text when the boost service reports an activation, fading it in,
 * holding it, then fading it out. Start caches the text setting and two colour settings from the
 * UI element, subscribes to the activation event and seeds one "shown" flag per configured boost
 * type; OnDestroy unsubscribes. Each accepted activation sets the description text and starts a
 * new DescriptionRoutine coroutine. That coroutine drives the alpha of both colour settings and
 * switches the element on and off.
 */
using System.Collections;
using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace Game
{
    public class BoostTimerFeedbackOverlay : MonoBehaviour
    {
        [SerializeField]
        private Transform iconContainer;

        [SerializeField]
        private UIElement boostActivatedText;

        [SerializeField]
        private Color activatedInlineTextColor;

        [SerializeField]
        private Color activatedOutlineTextColor;

        [SerializeField]
        private bool showOnlyOncePerBoost;

        private const float RAMP_IN_THEN_OUT_TIME = 0.5f;
        private const float STICKY_TIME = 3f;

        private UIElementTextSetting boostActivatedTextSettings;
        private UIElementTextColorSetting boostActivatedOutlineColorSettings;
        private UIElementTextColorSetting boostActivatedInlineColorSettings;

        private BoostConfigService boostConfigService;

        /// <summary>
        /// Holds one entry per boost type in the config service's list, filled in Start.
        /// HandleBoostActivatedEvent indexes it directly, so an activation for a type missing from
        /// that list throws KeyNotFoundException.
        /// </summary>
        private Dictionary<BoostType, bool> hasShownDescription = new Dictionary<BoostType, bool>();

        protected void Awake()
        {
            // Stays hidden until a description routine shows it, so nothing appears before the
            // first activation.
            boostActivatedText.gameObject.SetActive(false);
        }

        protected void Start()
        {
            boostActivatedTextSettings = boostActivatedText.Get<UIElementTextSetting>();
            boostActivatedInlineColorSettings = boostActivatedText.Get<UIElementTextColorSetting>("inlineColor");
            boostActivatedOutlineColorSettings = boostActivatedText.Get<UIElementTextColorSetting>("outlineColor");

            BoostService boostService = GlobalServiceLocator.Instance.Get<BoostService>();
            boostConfigService = GlobalServiceLocator.Instance.Get<BoostConfigService>();
            boostService.BoostActivatedEvent += HandleBoostActivatedEvent;

            foreach (Boost boost in boostConfigService.Boosts)
            {
                hasShownDescription.Add(boost.BoostConfig.BoostType, false);
            }
        }

        protected void OnDestroy()
        {
            GlobalServiceLocator.Instance.Get<BoostService>().BoostActivatedEvent -= HandleBoostActivatedEvent;
        }

        private void HandleBoostActivatedEvent(BoostType type, float duration = 0)
        {
            // With showOnlyOncePerBoost off, every activation shows the text. With it on, only the
            // first activation of each type does, because the flag is set before the text is
            // shown.
            if (!showOnlyOncePerBoost || !hasShownDescription[type])
            {
                hasShownDescription[type] = true;
                ShowBoostDescription(type);
            }
        }

        private void ShowBoostDescription(BoostType type)
        {
            boostActivatedTextSettings.SetData(boostConfigService.GetBoostWithBoostType(type).BoostConfig.Description);
            StartCoroutine(DescriptionRoutine());
        }

        private IEnumerator DescriptionRoutine()
        {
            boostActivatedText.gameObject.SetActive(true);

            float timeAccumulator = 0;

            // Fades in with alpha set to elapsed / 0.5, so frames of 0.1 s step it through 0.2,
            // 0.4 and so on. The loop ends once elapsed passes 0.5, and the lines after it pin
            // alpha to exactly 1.
            while (timeAccumulator <= RAMP_IN_THEN_OUT_TIME)
            {
                yield return null;
                timeAccumulator += Time.deltaTime;

                var alpha = timeAccumulator / RAMP_IN_THEN_OUT_TIME;

                var color = activatedInlineTextColor;
                color.a = alpha;
                boostActivatedInlineColorSettings.SetData(color);

                color = activatedOutlineTextColor;
                color.a = alpha;
                boostActivatedOutlineColorSettings.SetData(color);
            }

            var inlineColor = activatedInlineTextColor;
            inlineColor.a = 1;
            boostActivatedInlineColorSettings.SetData(inlineColor);

            var outlineColor = activatedOutlineTextColor;
            outlineColor.a = 1;
            boostActivatedOutlineColorSettings.SetData(outlineColor);

            // Holds the text fully opaque for 3 seconds of scaled time.
            yield return new WaitForSeconds(STICKY_TIME);

            timeAccumulator = 0;

            // Fades out for up to 0.75 s with alpha 1 - elapsed / 0.5, e.g. 0.5 at 0.25 s and 0 at
            // 0.5 s. Afterwards alpha is set to 0 and the element is deactivated.
            while (timeAccumulator <= RAMP_IN_THEN_OUT_TIME * 1.5f)
            {
                yield return null;
                timeAccumulator += Time.deltaTime;

                var alpha = 1 - (timeAccumulator / RAMP_IN_THEN_OUT_TIME);

                var color = activatedInlineTextColor;
                color.a = alpha;
                boostActivatedInlineColorSettings.SetData(color);

                color = activatedOutlineTextColor;
                color.a = alpha;
                boostActivatedOutlineColorSettings.SetData(color);
            }

            inlineColor = activatedInlineTextColor;
            inlineColor.a = 0;
            boostActivatedInlineColorSettings.SetData(inlineColor);

            outlineColor.a = 0;
            boostActivatedOutlineColorSettings.SetData(outlineColor);

            boostActivatedText.gameObject.SetActive(false);
        }
    }
}
