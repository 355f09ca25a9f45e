/*
 * List row for one application. Initialize stores the filter service and the app data, wires the
 * button and shows the app name, and a click applies that app as the feed's app filter.
 */
using Sticky.Utils;
using Sticky.Utils.Weave;
using UnityEngine;
using UnityEngine.UI;

namespace WeaveUI
{
    public class AppListItemViewUI : MonoBehaviour
    {
        [SerializeField] private UIElement appElement;
        /// <summary>
        /// Both properties look up the component on appElement on each access rather than caching
        /// it.
        /// </summary>
        private StickyButton button { get { return appElement.Get<StickyButton>(); } }
        private UIElementTextSetting appText { get { return appElement.Get<UIElementTextSetting>(); } }
        
        private FeedFilterService feedFilterService;

        private ApplicationData appData;

        protected void OnDestroy()
        {
            // Removes the listener that Initialize added.
            button.onClick.RemoveListener(OnButtonClicked);
        }

        public void Initialize(FeedFilterService feedFilterService, ApplicationData appData)
        {
            this.feedFilterService = feedFilterService;
            this.appData = appData;
            // Each call to Initialize adds another listener, so it is meant to be called once per
            // row.
            button.onClick.AddListener(OnButtonClicked);

            appText.SetData(this.appData.AppName);
        }
        
        private void OnButtonClicked()
        {
            feedFilterService.SetAppFilter(appData);
        }
    }
}
