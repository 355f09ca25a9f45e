/*
 * Shows the loot just won and claims it. Start reads the next item and quantity for the
 * WonFirstPrize flag, claims the loot, and treats a positive coin conversion amount as a
 * duplicate. It then fills the name, quantity, image and wear option, and plays the won audio half
 * a second later. For a duplicate, a delayed animation shows the coin amount given instead. The
 * wear button equips the item and asks, through the registered communication channel, to open the
 * customization screen, so that channel must be registered before the button is clicked.
 */
using System.Collections;
using Sticky.Utils;
using Sticky.Utils.Injection;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class GachaponLootClaimScreen : MonoBehaviour, ICommunicant
	{
		[SerializeField]
		private Image rewardImage;
		[SerializeField]
		private Sprite duplicateCoinRewardSprite;

		[SerializeField]
		private UIElement itemNameText;
		[SerializeField]
		private UIElement itemQuantityText;

		[SerializeField]
		private GameObject wearRoot;
		[SerializeField]
		private UIElement wearButtonElement;

		[Header("Duplicate")]
		[SerializeField]
		private Animator duplicateTextAnimator;
		[SerializeField]
		private UIElement duplicateQuantityElement;
		[SerializeField]
		private UIElement duplicateNameElement;
		[SerializeField]
		private float timeBeforeDuplicateIsShown = 1.5f;

		private GachaponLootService gachaponLootService;
		private GachaponGameScopedService gachaponGameScopedService;
		private EquipmentService equipmentService;
		private InventoryService inventoryService;

		private IEventDispatcher communicationChannel;

		private ItemConfig targetLootItem;

		private int duplicateHash = -1;

		private StickyButton wearButton { get { return wearButtonElement.Get<StickyButton>(); } }
		private UIElementTextSetting duplicateQuantityText { get { return duplicateQuantityElement.Get<UIElementTextSetting>(); } }

		/// <summary>
		/// Computes the duplicate hash on first use and keeps it, where -1 means it has not been
		/// computed yet.
		/// </summary>
		private int DUPLICATEHASH { get { return this.duplicateHash != -1 ? this.duplicateHash : (this.duplicateHash = Animator.StringToHash("duplicate")); } }

		protected IEnumerator Start()
		{
			gachaponLootService = GlobalServiceLocator.Instance.Get<GachaponLootService>();
			gachaponGameScopedService = GlobalServiceLocator.Instance.Get<GachaponGameScopedService>();
			equipmentService = GlobalServiceLocator.Instance.Get<EquipmentService>();
			inventoryService = GlobalServiceLocator.Instance.Get<InventoryService>();

			// The item and quantity are read before ClaimLoot, and the coin conversion amount only
			// after it. This order must be kept so the duplicate check reflects the claim made
			// here.
			targetLootItem = gachaponLootService.GetNextLootItemConfig(gachaponGameScopedService.WonFirstPrize);
			var quantity = gachaponLootService.GetNextLootQuantity(gachaponGameScopedService.WonFirstPrize);

			gachaponLootService.ClaimLoot(gachaponGameScopedService.WonFirstPrize);

			var duplicateConvertAmount = gachaponLootService.LastLootCoinConversionAmount;
			bool duplicate = duplicateConvertAmount > 0;

			// The quantity line appears only for items that can be held in multiples.
			itemQuantityText.gameObject.SetActive(targetLootItem.CanHaveMultiple);

			if(targetLootItem.Category == CategoryType.CHARACTER || targetLootItem.Category == CategoryType.TRAIL){
				wearRoot.SetActive(true);
				wearButton.onClick.AddListener(OnWearableButtonClicked);
			}
			else {
				wearRoot.SetActive(false);
			}

			// A duplicate never offers the wear option, even for a character or trail.
			if(duplicate){
				wearRoot.SetActive(false);
			}

			// Characters use their full sprite, and every other category uses the regular item
			// sprite.
			if(targetLootItem.Category == CategoryType.CHARACTER ){
				SetInfo((string)targetLootItem.Name.value, targetLootItem.ItemSpriteFull, quantity, duplicate, duplicateConvertAmount);
			}
			else {
				SetInfo((string)targetLootItem.Name.value, targetLootItem.ItemSprite, quantity, duplicate, duplicateConvertAmount);
			}

			yield return new WaitForSeconds(0.5f);
			GlobalServiceLocator.Instance.Get<GlobalEvents>().Invoke<UIAudioEvent>(new UIAudioEvent("GACHAPON_WON"));
		}

		public void SetInfo(string itemName, Sprite itemSprite, int quantity, bool isDuplicate = false, int duplicateAmount = 0)
		{

			SetQuantityText(quantity);
			SetItemName(itemName);
			rewardImage.sprite = itemSprite;


			if (isDuplicate) {
				StartCoroutine(StartDuplicateAnimation(duplicateAmount));
			}
		}

		public void RegisterCommunicationChannel(IEventDispatcher communicationChannel){
			this.communicationChannel = communicationChannel;
		}

		/// <summary>
		/// Equips the item only if the inventory holds at least one of its type, then asks the
		/// channel to open the customization screen. With a quantity of zero the click does
		/// nothing.
		/// </summary>
		private void OnWearableButtonClicked(){
			var item = inventoryService.GetItemData(targetLootItem.ItemType);
			if(item.Quantity > 0){
				equipmentService.EquipItem(item, true);
				communicationChannel.Invoke(new GoToCustomizationScreenEvent());
			}
		}

		private void SetQuantityText(int quantity){
			// A quantity of 3 shows as x3.
			itemQuantityText.Get<UIElementTextSetting>().SetData("x" + quantity);
		}

		private void SetItemName(string itemName){
			itemNameText.Get<UIElementTextSetting>().SetData(itemName);
		}

		/// <summary>
		/// The amount text is set at once, so 50 becomes 50x. The animation starts after
		/// timeBeforeDuplicateIsShown seconds of real time (1.5 by default), so the time scale does
		/// not stretch the wait.
		/// </summary>
		private IEnumerator StartDuplicateAnimation(int duplicateAmount){
			duplicateQuantityText.SetData(duplicateAmount + "x");
			yield return new WaitForSecondsRealtime(timeBeforeDuplicateIsShown);
			duplicateTextAnimator.SetBool(DUPLICATEHASH, true);

		}
	}
}
