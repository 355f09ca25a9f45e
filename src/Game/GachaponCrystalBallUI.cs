/*
 * Reacts to changes in the crystal ball state. It fires a win, lose or undefined animator trigger
 * and plays a matching audio cue for a win or a loss. It then sets the won image to the next loot
 * item for the scoped service's WonFirstPrize flag. The handler is subscribed in Awake and removed
 * in OnDestroy, so the component receives state changes only while it exists.
 */
using UnityEngine;
using Sticky.Utils.Services;
using Sticky.Utils;
using UnityEngine.UI;

namespace Game
{
	public class GachaponCrystalBallUI : MonoBehaviour
	{
		[SerializeField]
		private Animator crystalBallAnimator;

		[SerializeField]
		private Image imageWon;

		private GachaponGameScopedService gachaponGameScopedService;
		private GachaponCrystalBallStateService gachaponCrystalBallStateService;
		private GachaponLootService gachaponLootService;
		private GlobalEvents globalEvents;

		private int winHash = Animator.StringToHash("win");
		private int loseHash = Animator.StringToHash("lose");
		private int undefinedHash = Animator.StringToHash("undefined");

		protected void Awake()
		{
			gachaponGameScopedService = GlobalServiceLocator.Instance.Get<GachaponGameScopedService>();
			gachaponCrystalBallStateService = GlobalServiceLocator.Instance.Get<GachaponCrystalBallStateService>();
			gachaponLootService = GlobalServiceLocator.Instance.Get<GachaponLootService>();
			globalEvents = GlobalServiceLocator.Instance.Get<GlobalEvents>();

			// Removing the handler before adding it keeps at most one registration of it on the
			// event.
			gachaponCrystalBallStateService.CrystalBallStateChangedEvent -= OnCrystalBallStateChangedEvent;
			gachaponCrystalBallStateService.CrystalBallStateChangedEvent += OnCrystalBallStateChangedEvent;
		}

		protected void OnDestroy()
		{
			gachaponCrystalBallStateService.CrystalBallStateChangedEvent -= OnCrystalBallStateChangedEvent;
		}

		private void OnCrystalBallStateChangedEvent(CrystalBallState crystalBallState) {
			switch (crystalBallState) {
				case CrystalBallState.WIN: {
					globalEvents.Invoke<UIAudioEvent>(new UIAudioEvent("GACHAPON_WON_CASANOVA"));
					crystalBallAnimator.SetTrigger(winHash);
					}
					break;
				case CrystalBallState.LOSE: {
					crystalBallAnimator.SetTrigger(loseHash);
					globalEvents.Invoke<UIAudioEvent>(new UIAudioEvent("GACHAPON_LOST_CASANOVA"));
					}
					break;
				default: {
					crystalBallAnimator.SetTrigger(undefinedHash);
					}
					break;
			}

			// This runs for every state, including undefined ones. A null item or null sprite
			// leaves the previous image in place.
			var lootItem = gachaponLootService.GetNextLootItemConfig(gachaponGameScopedService.WonFirstPrize);
			if (lootItem != null && lootItem.ItemSprite != null) {
				imageWon.sprite = lootItem.ItemSprite;
			}
		}
	}
}
