/*
 * Base for a kiss-progress display. Initialize fetches the progression service and item library,
 * and UpdateView is an empty virtual hook. Protected helpers write the icon, the current amount
 * and the needed amount into the kiss amount text, or replace it with the max-level string. It
 * relies on a caller invoking Initialize before anything reads the services.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace Game
{
    public class LevelKissUI
    {
        [SerializeField]
        protected SerializedString maxLevelString;

        [SerializeField]
        protected RectTransform kissProgressBarRect;

        [SerializeField]
        protected RectTransform bigKissRect;

        [SerializeField]
        protected UIElement kissAmountElement;

        [SerializeField]
        protected UIElement levelTextElement;

        protected ProgressionService progressionService;
        protected ItemLibrary itemLibrary;

        protected UIElementTextSetting kissAmountText => kissAmountElement.Get<UIElementTextSetting>();
        protected UIElementTextSetting levelText => levelTextElement.Get<UIElementTextSetting>();


        public virtual void Initialize()
        {
            progressionService = GlobalServiceLocator.Instance.Get<ProgressionService>();
            itemLibrary = GlobalServiceLocator.Instance.Get<ItemLibrary>();
        }

        public virtual void UpdateView()
        {

        }

        protected void SetIcon(Sprite sprite)
        {
            kissAmountText.SetImageVariable("icon", sprite, ImageType.RawSprite, 1);
        }

        protected void SetCurrentKissesAmount(int currentAmount)
        {
            // "minvalue" and "maxvalue" fill one text template; for example, 1200 and 5000 appear
            // as "1,200" and "5,000" with "N0".
            kissAmountText.SetVariable("minvalue", currentAmount.ToString("N0"));
        }

        protected void SetNeededKissesAmount(int maxAmount)
        {
            kissAmountText.SetVariable("maxvalue", maxAmount.ToString("N0"));
        }

        protected void SetMaxKissesAmount()
        {
            // Replaces the whole text, so the min and max variables no longer show after this
            // call.
            kissAmountText.SetData(maxLevelString);
        }
    }
}
