/*
 * Switches a tester screen between eight content panes using a row of buttons, showing one pane at
 * a time. Awake subscribes each button's click, then hides every pane and opens the login pane as
 * the starting view. Each pane handler calls DisablePanes first and then activates its own pane,
 * so the previous pane is closed before the next one opens. Pane references may be left unassigned
 * and are skipped. All nine buttons must be assigned, because Awake adds a listener to each of
 * them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sticky.Utils.Tester {
	public class WeaveTestUITopBar : MonoBehaviour {
		[SerializeField]
		private Button loginButton = null;

		[SerializeField]
		private Button leaderboardsButton = null;

		[SerializeField]
		private Button achievementsButton = null;

		[SerializeField]
		private Button couponsButton = null;

		[SerializeField]
		private Button tournamentsButton = null;

		[SerializeField]
		private Button rewardsButton = null;

		[SerializeField]
		private Button rulesButton = null;

		[SerializeField]
		private Button vaultButton = null;

		[SerializeField]
		private Button hideButton = null;

		[SerializeField]
		private GameObject loginPane = null;
		
		[SerializeField]
		private GameObject leaderboardsPane = null;

		[SerializeField]
		private GameObject achievementsPane = null;

		[SerializeField]
		private GameObject couponsPane = null;

		[SerializeField]
		private GameObject tournamentsPane = null;

		[SerializeField]
		private GameObject rewardsPane = null;

		[SerializeField]
		private GameObject rulesPane = null;
		
		[SerializeField]
		private GameObject vaultPane = null;

		/// <summary>
		/// Awake runs once per component, unlike OnEnable, so hiding and re-showing the bar does
		/// not register the click handlers a second time.
		/// </summary>
		protected void Awake() {
			loginButton.onClick.AddListener(OnLoginButtonClickedEvent);
			leaderboardsButton.onClick.AddListener(OnLeaderboardsButtonClickedEvent);
			achievementsButton.onClick.AddListener(OnAchievementsButtonClickedEvent);
			couponsButton.onClick.AddListener(OncouponsButtonClickedEvent);
			tournamentsButton.onClick.AddListener(OnTournamentsButtonClickedEvent);
			rewardsButton.onClick.AddListener(OnRewardsButtonClickedEvent);
			rulesButton.onClick.AddListener(OnRulesButtonClickedEvent);
			vaultButton.onClick.AddListener(OnVaultButtonClickedEvent);
			hideButton.onClick.AddListener(OnHideButtonClickedEvent);

			// Clearing every pane before enabling login also turns off any pane left active in the
			// scene, so only login shows at start.
			DisablePanes();

			if (loginPane != null) {
				loginPane.SetActive(true);
			}
		}

		/// <summary>
		/// Deactivating this GameObject hides the bar together with all its children. Nothing in
		/// this class turns it back on.
		/// </summary>
		private void OnHideButtonClickedEvent() {
			this.gameObject.SetActive(false);
		}

		private void OnLoginButtonClickedEvent() {
			DisablePanes();

			if (loginPane != null) {
				loginPane.SetActive(true);
			}
		}

		private void OnLeaderboardsButtonClickedEvent() {
			DisablePanes();

			if (leaderboardsPane != null) {
				leaderboardsPane.SetActive(true);
			}
		}

		private void OnAchievementsButtonClickedEvent() {
			DisablePanes();

			if (achievementsPane != null) {
				achievementsPane.SetActive(true);
			}
		}

		private void OncouponsButtonClickedEvent() {
			DisablePanes();

			if (couponsPane != null) {
				couponsPane.SetActive(true);
			}
		}

		private void OnTournamentsButtonClickedEvent() {
			DisablePanes();

			if (tournamentsPane != null) {
				tournamentsPane.SetActive(true);
			}
		}

		private void OnRewardsButtonClickedEvent() {
			DisablePanes();

			if (rewardsPane != null) {
				rewardsPane.SetActive(true);
			}
		}

		private void OnRulesButtonClickedEvent() {
			DisablePanes();

			if (rulesPane != null) {
				rulesPane.SetActive(true);
			}
		}
		
		private void OnVaultButtonClickedEvent() {
			DisablePanes();

			if (vaultPane != null) {
				vaultPane.SetActive(true);
			}
		}

		/// <summary>
		/// Turns off all eight panes, skipping any that are unassigned, so a caller can then enable
		/// exactly one. A new pane needs a field, a handler and a check here.
		/// </summary>
		private void DisablePanes() {
			if (loginPane != null) {
				loginPane.SetActive(false);
			}

			if (leaderboardsPane != null) {
				leaderboardsPane.SetActive(false);
			}

			if (achievementsPane != null) {
				achievementsPane.SetActive(false);
			}

			if (couponsPane != null) {
				couponsPane.SetActive(false);
			}

			if (tournamentsPane != null) {
				tournamentsPane.SetActive(false);
			}

			if (rewardsPane != null) {
				rewardsPane.SetActive(false);
			}

			if (rulesPane != null) {
				rulesPane.SetActive(false);
			}

			if (vaultPane != null) {
				vaultPane.SetActive(false);
			}
		}
	}
}
