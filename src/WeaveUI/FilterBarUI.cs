/*
 * Drives the feed's filter bar from a FeedFilterService taken from the global service locator.
 * Awake wires the top-bar, exit and back buttons, adds one list item per app in the service, and
 * binds the global/friends toggle pair. After that, Update reads the service every frame to set
 * the top-bar label and to show the filtered-view bar with the selected app's upper-cased name.
 * Opening and closing the bar both go through a single animator bool.
 */
using Sticky.Utils;
using Sticky.Utils.Downloads;
using Sticky.Utils.Weave;
using Sticky.Utils.Services;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace WeaveUI {
	public class FilterBarUI : MonoBehaviour {
		[Header("Top Bar")]
		[SerializeField] private UIElement topBarElement;
		private StickyButton topBarButton { get { return topBarElement.Get<StickyButton>(); } }
		private UIElementTextSetting topBarText { get { return topBarElement.Get<UIElementTextSetting>(); } }
		[SerializeField] private StickyButton exitButton;
		[SerializeField] private SerializedString filterGlobal;
		[SerializeField] private SerializedString filterFriends;
		/// <summary>
		/// Its "open" bool is the only open/closed state the bar has; no field here mirrors it.
		/// </summary>
		[SerializeField] private Animator topBarAnimator;

		[Header("App List")]
		[SerializeField] private RectTransform appListRoot;
		[SerializeField] private GameObject appListItemPrefab;
		/// <summary>
		/// Holds each instantiated app item, in the same order as the service's Apps.
		/// </summary>
		private List<GameObject> placedAppItems = new List<GameObject>();

		[Header("Global Friends Filter")]
		[SerializeField] private ToggleGroup toggleGroup;
		[SerializeField] private UIElement globalFilterElement;
		[SerializeField] private UIElement friendsFilterElement;
		private StickyToggle globalFilterToggle { get { return globalFilterElement.Get<StickyToggle>(); } }
		private StickyToggle friendsFilterToggle { get { return friendsFilterElement.Get<StickyToggle>(); } }

		[Header("Filtered view")]
		[SerializeField] private GameObject filterFeedTopBarRoot;
		[SerializeField] private UIElement filterTitle;
		[SerializeField] private UIElement backElement;
		private UIElementTextSetting filterText { get { return filterTitle.Get<UIElementTextSetting>(); } }
		private StickyButton backButton { get { return backElement.Get<StickyButton>(); } }

		/// <summary>
		/// Hashed once so that GetBool and SetBool on the top bar animator use the same parameter
		/// id.
		/// </summary>
		private int OPEN_HASH = Animator.StringToHash("open");

		private FeedFilterService feedFilterService;

		/// <summary>
		/// Unity runs Awake before OnEnable, so this sets the group again on every later re-enable
		/// after SetupGlobalFriendsFilter first set it.
		/// </summary>
		protected void OnEnable() {
			globalFilterToggle.group = toggleGroup;
			friendsFilterToggle.group = toggleGroup;
		}

		protected void Awake() {
			feedFilterService = Sticky.Utils.Services.GlobalServiceLocator.Instance.Get<FeedFilterService>();

			//Top bar listeners
			topBarButton.onClick.AddListener(OnTopBarButtonClicked);
			exitButton.onClick.AddListener(OnExitButtonClicked);
			backButton.onClick.AddListener(OnBackButtonClicked);

			//Setup
			PlaceAppsInBar();
			SetupGlobalFriendsFilter();
		}

		protected void Update() {
			// The label follows the service, not the toggles, and any mode other than GLOBAL shows
			// filterFriends.
			topBarText.SetData(feedFilterService.Filter == FeedFilterService.FilterMode.GLOBAL ? filterGlobal : filterFriends);
			filterFeedTopBarRoot.SetActive(feedFilterService.SelectedApp != null);

			if (feedFilterService.SelectedApp != null) { 
				filterText.SetData(feedFilterService.SelectedApp.AppName.value.Value.ToUpper());
				// Runs on every frame that an app is selected, so an open bar is pushed back
				// closed until ResetAppFilter clears the selection.
				SwitchTopBarOpenState(false);
			}
		}

		private void PlaceAppsInBar() {
			foreach (ApplicationData apps in feedFilterService.Apps) {
				// One prefab instance per app is parented under appListRoot, reset, and passed the
				// shared service together with its app data.
				GameObject appTemp = Instantiate(appListItemPrefab, appListRoot);
				appTemp.transform.Reset();

				AppListItemViewUI appItemView = appTemp.GetComponent<AppListItemViewUI>();
				appItemView.Initialize(feedFilterService, apps);

				placedAppItems.Add(appTemp);
			}
		}

		private void SetupGlobalFriendsFilter() {
			// The group has to be set before isOn is assigned, so that turning one toggle on turns
			// the other off.
			globalFilterToggle.group = toggleGroup;
			friendsFilterToggle.group = toggleGroup;

			globalFilterToggle.onValueChanged.AddListener(OnGlobalFilterToggled);
			friendsFilterToggle.onValueChanged.AddListener(OnFriendFilterToggled);

			// The listeners are already bound at this point, so setting isOn can call a handler
			// that passes the current mode back to SetFilterMode.
			if (feedFilterService.Filter == FeedFilterService.FilterMode.GLOBAL) { 
				globalFilterToggle.isOn = true;
			} else {
				friendsFilterToggle.isOn = true;
			}
		}

		private void OnTopBarButtonClicked() {
			SwitchTopBarOpenState(true);
		}

		private void SwitchTopBarOpenState(bool newState) {
			// Skips SetBool when the animator already holds the requested value, so the per-frame
			// close from Update does nothing while the bar is closed.
			if (topBarAnimator.GetBool(OPEN_HASH) == newState) return;
			topBarAnimator.SetBool(OPEN_HASH, newState);
		}

		private void OnExitButtonClicked() {
			SwitchTopBarOpenState(false);
		}

		//Filters
		private void OnGlobalFilterToggled(bool isOn) {
			// Inside the toggle group, turning one toggle on fires the other with false, and only
			// the call with true changes the mode and closes the bar.
			if (isOn) {
				SwitchTopBarOpenState(false);
				feedFilterService.SetFilterMode(FeedFilterService.FilterMode.GLOBAL);
			}
		}

		private void OnFriendFilterToggled(bool isOn) {
			if (isOn) {
				SwitchTopBarOpenState(false);
				feedFilterService.SetFilterMode(FeedFilterService.FilterMode.FRIENDS);
			}
		}

		/// <summary>
		/// Clears the selected app, and the next Update then hides filterFeedTopBarRoot.
		/// </summary>
		private void OnBackButtonClicked() {
			feedFilterService.ResetAppFilter();
		}
	}
}
