/*
 * Shows one achievement as a UI row with controls for changing its progress. Awake resolves the
 * reward and localization services and wires each button that is assigned. Initialize supplies the
 * achievement, the current app ID and an optional log pane. Update then redraws every field from
 * the achievement each frame, so changes made through Add appear without further calls. Until
 * Initialize runs, Update does nothing.
 */
using Sticky;
using Sticky.GameLocalizer;
using Sticky.Utils.Downloads;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Localization;
using Sticky.Utils.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Sticky.Utils.Weave
{
	public class WeaveAchievementBar : MonoBehaviour
	{
		[SerializeField]
		private Image icon;
		[SerializeField]
		private Text titleText;
		[SerializeField]
		private Text progressText;
		[SerializeField]
		private Text descriptionText;

		[SerializeField]
		private InputField inputText;
		[SerializeField]
		private Button addButton;
		[SerializeField]
		private Button setButton;

		[SerializeField]
		private Text claimButtonText;
		[SerializeField]
		private Button claimButton;

		[SerializeField]
		private Image checkmark;

		[SerializeField]
		private Text gameTitleText;
		[SerializeField]
		private Button gamePlayButton;

		private RewardService rewardService;
		private LocalizationService localizationService;

		private Achievement achievement;
		private LogPane logPane;
		private string thisAppID;
		protected void Awake()
		{
			rewardService = GlobalServiceLocator.Instance.Get<RewardService>();
			localizationService = GlobalServiceLocator.Instance.Get<Sticky.Utils.Localization.LocalizationService>();
			if (addButton != null)
			{
				addButton.onClick.AddListener(OnAddButtonClickedEvent);
			}
			if (setButton != null)
			{
				setButton.onClick.AddListener(OnSetButtonClickedEvent);
			}
			if (claimButton != null)
			{
				claimButton.onClick.AddListener(OnClaimButtonClickedEvent);
			}
			if (gamePlayButton != null)
			{
				gamePlayButton.onClick.AddListener(OnGamePlayButtonClickedEvent);
			}
		}

		protected void Update()
		{
			if (achievement == null)
				return;
			 
			if (gameTitleText != null)
			{
				// For an achievement owned by this app, the reward's app is named instead;
				// otherwise the achievement's own app is shown, translated from the "achievements"
				// table.
				string appID = thisAppID == achievement.AppID ? achievement.Reward.AppID : achievement.AppID;

				gameTitleText.text = "<b>Game:</b> " + localizationService.Translate("achievements", appID);
			}

			icon.sprite = achievement.Image;
			titleText.text = achievement.Title.Value;

			progressText.text = "<b>Progress:</b> " + achievement.Progress + "/" +achievement.Goal;

			// A reward counts as claimed only when the achievement is complete and the reward
			// service has no cached unclaimed reward for it. The Claim label shows the first
			// reward item's quantity and type, so quantity 3 gives "3x " followed by the item
			// type. The button is enabled only on completion.
			bool rewardIsClaimed = achievement.HasBeenCompleted && (rewardService.GetCachedUnclaimedAchievementRewards(achievement.AchievementID) == null);
			if (!rewardIsClaimed)
			{
				claimButtonText.text = achievement.Reward.Items[0].Quantity + "x " + achievement.Reward.Items[0].ItemType + System.Environment.NewLine + "Claim";
				claimButton.interactable = achievement.HasBeenCompleted;
			}
			else
			{
				claimButtonText.text = "Claimed";
				claimButton.interactable = false;
			}
			descriptionText.text = achievement.Description.Value;
			checkmark.gameObject.SetActive(achievement.HasBeenCompleted);

			// The value field and the add and set buttons are shown only when the achievement is
			// performed in this app.
			if (addButton != null)
			{
				addButton.gameObject.SetActive(achievement.PerformedInThisApp);
			}
			if (setButton != null)
			{
				setButton.gameObject.SetActive(achievement.PerformedInThisApp);
			}
			if (inputText != null)
			{
				inputText.gameObject.SetActive(achievement.PerformedInThisApp);
			}
		}

		public void Initialize(Achievement achievement, string thisAppID, LogPane logPane = null)
		{
			this.achievement = achievement;
			this.logPane = logPane;
			this.thisAppID = thisAppID;
		}

		private void OnGamePlayButtonClickedEvent()
		{
			GoToApp();
		}

		private void OnClaimButtonClickedEvent()
		{
		}

		private void GoToApp()
		{
			if (logPane != null)
			{
				logPane.Append("Going to app page.");
			}
		}

		/// <summary>
		/// Parses the field as an integer and passes it to Add with the second flag false; the set
		/// handler differs only in passing true. Text that does not parse is reported to the log
		/// pane, if one was given, and changes nothing.
		/// </summary>
		private void OnAddButtonClickedEvent()
		{
			int addedValue = 0;
			bool success = int.TryParse(inputText.text, out addedValue);
			if (success)
			{
				if (achievement != null)
				{
					achievement.Add(addedValue, false, true);
				}
			}
			else
			{
				if (logPane != null)
				{
					logPane.Append("Invalid value " + inputText.text + " for incrementing achievement.");
				}
			}
		}

		private void OnSetButtonClickedEvent()
		{
			int setValue = 0;
			bool success = int.TryParse(inputText.text, out setValue);
			if (success)
			{
				if (achievement != null)
				{
					achievement.Add(setValue, true, true);
				}
			}
			else
			{
				if (logPane != null)
				{
					logPane.Append("Invalid value " + inputText.text + " for setting achievement.");
				}
			}
		}
	}
}
