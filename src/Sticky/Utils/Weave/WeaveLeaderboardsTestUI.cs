/*
 * Drives a leaderboard tester. One side submits an integer score to a chosen leaderboard, and the
 * other fetches scores with optional filters and shows them in a popup. Awake gets the error
 * popup, leaderboard configuration and score services from the global locator and fills both
 * dropdowns with the configured leaderboard IDs. Update rereads the selected submit leaderboard
 * each frame. Both button handlers log before the asynchronous call and again from the completion
 * delegate, and failures open an error dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sticky.Utils.Services;
using Sticky.Utils.Score;
using Sticky.Utils.ErrorHandling;

namespace Sticky.Utils.Weave {
	public class WeaveLeaderboardsTestUI : MonoBehaviour {
		[SerializeField]
		private LogPane logPane = null;

		[SerializeField]
		private Dropdown submitDropdown = null;

		[SerializeField]
		private Text submitInfoText = null;

		[SerializeField]
		private InputField scoreInput = null;

		[SerializeField]
		private Button submitButton = null;

		[SerializeField]
		private Dropdown retrieveDropdown = null;

		[SerializeField]
		private Toggle friendsOnlyToggle = null;

		[SerializeField]
		private InputField limitInput = null;

		[SerializeField]
		private InputField startDateInput = null;

		[SerializeField]
		private InputField endDateInput = null;

		[SerializeField]
		private Button retrieveButton = null;

		[SerializeField]
		private GameObject leaderboardPopupPrefab = null;

		private ScoreService scoreService;
		private LeaderboardConfigurationService leaderboardConfigurationData;
		private ErrorPopupService errorPopupService;

		protected void Awake() {
			errorPopupService = GlobalServiceLocator.Instance.Get<ErrorPopupService>();
			leaderboardConfigurationData = GlobalServiceLocator.Instance.Get<LeaderboardConfigurationService>();

			List<Dropdown.OptionData> leaderboardDropdownOptions = new List<Dropdown.OptionData>();

			// Use leaderboard data as dropdown options
			foreach (LeaderboardConfigData leaderboard in leaderboardConfigurationData.LeaderboardConfig) {
				leaderboardDropdownOptions.Add(new Dropdown.OptionData(leaderboard.LeaderboardID));
			}

			// Both dropdowns share this one option list. Update and the handlers index
			// options[value], so at least one leaderboard must be configured.
			submitDropdown.options = leaderboardDropdownOptions;
			retrieveDropdown.options = leaderboardDropdownOptions;

			scoreService = GlobalServiceLocator.Instance.Get<ScoreService>();

			submitButton.onClick.AddListener(OnSubmitButtonClickedEvent);
			retrieveButton.onClick.AddListener(OnRetrieveButtonClickedEvent);
		}

		/// <summary>
		/// The text is rebuilt every frame, so it follows dropdown changes and local score changes
		/// without any extra events.
		/// </summary>
		protected void Update() {
			submitInfoText.text = "Higher is better: " + leaderboardConfigurationData.GetHigherIsBetter(submitDropdown.options[submitDropdown.value].text).ToString() 
				+ Environment.NewLine + "Incremental: " + leaderboardConfigurationData.GetIsIncremental(submitDropdown.options[submitDropdown.value].text).ToString()
				+ Environment.NewLine + "Local score: " + scoreService.GetLocalScore(submitDropdown.options[submitDropdown.value].text);
		}

		private void OnSubmitButtonClickedEvent() {
			int score = 0;

			if (int.TryParse(scoreInput.text, out score)) {
				ScoreService.SubmitScoreHandler handler = delegate (bool success, Error error, UserScore returnScore) {
					logPane.Append("Submit success: " + success + ", error: " + error);

					// A SCORE_NOT_BETTER failure is only logged, not shown as a dialog. Other
					// failures read error.ErrorType, so the service must pass an error whenever
					// success is false.
					if (!success && error.ErrorType != "SCORE_NOT_BETTER") {
						errorPopupService.ShowErrorDialog(error);
					}
				};

				logPane.Append("Submitting...");
				
				scoreService.SubmitScore(submitDropdown.options[submitDropdown.value].text, score, handler);
			} else {
				logPane.Append("Please fill in a valid score value.");
			}
		}

		private void OnRetrieveButtonClickedEvent() {
			ScoreService.GetScoreHandler handler = delegate (bool success, Error error, HighscoreData score)
			{
				logPane.Append("Retrieve success: " + success + ", error: " + error + ", data: " + (score != null ? score.ToString() : string.Empty));

				if (!success) {
					// The retry re-runs the whole handler, so it reads the current input fields
					// again instead of reusing the values of the failed request.
					errorPopupService.ShowErrorDialog(error, delegate(bool errorResolved, global::Sticky.Utils.NodeRuntime.LayerActivator layer)
					{
						if (errorResolved) {
							OnRetrieveButtonClickedEvent();
						}					
					});
				} else if (score.Scores != null && score.Scores.Length > 0) {
					// The popup is created only when Scores holds at least one entry. A null or
					// empty array takes the log-only branch below.
					Instantiate(leaderboardPopupPrefab).GetComponent<LeaderboardPopup>().Initialize(score);
				} else {
					logPane.Append("Retrieved scores successfully but there were none! Not displaying popup.");
				}
			};

			int limit = 10;

			// On failure, int.TryParse sets limit to 0, so it is reset to 10. An empty field falls
			// back silently, while text like "abc" is logged first. A value like "25" is sent as
			// is.
			if (!int.TryParse(limitInput.text, out limit)) {
				if (!string.IsNullOrEmpty(limitInput.text)) {
					logPane.Append("Could not parse limit string: " + limitInput.text);
				}

				limit = 10;
			}

			int nameStyle = 1;
			DateTime? startDate = null;
			DateTime? endDate = null;
			DateTime parsedDate;

			// Each date stays null unless its field parses. A non-empty entry that fails to parse
			// is logged and then sent as null. parsedDate is reused for both fields.
			if (DateTime.TryParse(startDateInput.text, out parsedDate)) {
				startDate = parsedDate;
			} else if (!string.IsNullOrEmpty(startDateInput.text)) {
				logPane.Append("Could not parse date time string: " + startDateInput.text);
			}

			if (DateTime.TryParse(endDateInput.text, out parsedDate)) {
				endDate = parsedDate;
			} else if (!string.IsNullOrEmpty(endDateInput.text)) {
				logPane.Append("Could not parse date time string: " + endDateInput.text);
			}

			logPane.Append("Retrieving...");
			scoreService.GetScores(
				retrieveDropdown.options[retrieveDropdown.value].text,
				handler,
                true, true,
				friendsOnlyToggle.isOn,
				limit, nameStyle, startDate, endDate);
		}
	}
}
