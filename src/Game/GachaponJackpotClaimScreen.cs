/*
 * Runs the jackpot claim screen, which shows the vault amount and claims the jackpot once the
 * player is logged in. If the player is already logged in, Start claims at once and shows the
 * continue button. Otherwise it shows the login dialog and skip button, and each login click
 * starts polling that claims as soon as login succeeds. The won audio plays half a second after
 * setup.
 */
using System.Collections;
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using UnityEngine;

namespace Game
{
	public class GachaponJackpotClaimScreen : MonoBehaviour
	{
		[SerializeField]
		private UIElement quantityText;

		private ClusterVaultService vaultService;
		private WeaveLoginService loginService;

		private GachaponLootService gachaponLootService;

		[SerializeField]
		private GameObject loginDialog;
		[SerializeField]
		private UIElement loginButton;
		[SerializeField]
		private UIElement skipButton;
		[SerializeField]
		private UIElement continueButton;

		private int loginAttemptCounter = 0;

		private Coroutine loginWaitRoutine;

		protected IEnumerator Start()
		{
			vaultService = GlobalServiceLocator.Instance.Get<ClusterVaultService>();
			loginService = GlobalServiceLocator.Instance.Get<WeaveLoginService>();
			gachaponLootService = GlobalServiceLocator.Instance.Get<GachaponLootService>();

			quantityText.Get<UIElementTextSetting>().SetData(vaultService.AmountInVault.ToString());

			if (loginService.IsLoggedIn == true) {
				gachaponLootService.ClaimJackpot();

				loginDialog.SetActive(false);
				continueButton.gameObject.SetActive(true);
			} else {
				loginDialog.SetActive(true);
				loginButton.Get<StickyButton>().onClick.AddListener(OnLoginButtonClick);
				skipButton.gameObject.SetActive(true);
			}

			yield return new WaitForSeconds(0.5f);
			GlobalServiceLocator.Instance.Get<GlobalEvents>().Invoke<UIAudioEvent>(new UIAudioEvent("GACHAPON_WON"));
		}

		private void OnLoginButtonClick()
		{
			loginAttemptCounter = 0;

			// Only one polling routine runs at a time. A new click restarts it with a fresh count.
			if (loginWaitRoutine != null) {
				StopCoroutine(loginWaitRoutine);
			}
			loginWaitRoutine = StartCoroutine(WaitForLoginAndClaim());
		}

		private IEnumerator WaitForLoginAndClaim()
		{
			while (loginService.IsLoggedIn == false) {
				yield return new WaitForSecondsRealtime(2f);

				loginAttemptCounter++;

				// The count rises after each 2-second real-time wait, so the tenth miss comes
				// about 20 seconds after the click. The dialog and skip button are then shown
				// again.
				if (loginAttemptCounter == 10) {
					StopAllCoroutines();

					loginDialog.SetActive(true);
					skipButton.gameObject.SetActive(true);

					yield break;
				}
			}

			gachaponLootService.ClaimJackpot();

			loginDialog.SetActive(false);
			continueButton.gameObject.SetActive(true);
		}
	}
}
