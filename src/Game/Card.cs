/*
 * Shows one gachapon prize card. SetCardBasedOnTheGachaponLootService records whether the card
 * stands for the first prize, then fills its sprite, name and quantity from the loot service's
 * next item for that flag. The animator bools open, floating and disable drive how the card looks.
 * Items of type jackpot show the vault amount with a coin icon, and Update rewrites that amount
 * every frame.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class Card : MonoBehaviour
	{
		[SerializeField]
		private Sprite coinItem;
		[SerializeField]
		private Animator cardAnimator;
		[SerializeField]
		private Image image;

		[SerializeField]
		private UIElement nameElement;
		[SerializeField]
		private UIElement quantityElement;

		private UIElementTextSetting nameText { get { return nameElement.Get<UIElementTextSetting>(); } }
		private UIElementTextSetting quantityText { get { return quantityElement.Get<UIElementTextSetting>(); } }

		private bool isClicked;
		public bool IsClicked { get { return this.isClicked; } }

		private bool isFirst;
		public bool IsFirst { get { return this.isFirst; } }

		private int hash = -1;
		/// <summary>
		/// Computes the open hash on first use and caches it in hash, where -1 means it has not
		/// been computed yet.
		/// </summary>
		private int hashOpen { get{ return hash == -1 ? hash = Animator.StringToHash("open") : hash;}}
		private int hashFloating = Animator.StringToHash("floating");
		private int hashDisable = Animator.StringToHash("disable");

		private GachaponLootService gachaponLootService;
		private ClusterVaultService clusterVaultService;
		private ItemLibrary itemLibrary;

		private ItemConfig itemConfig;

		protected void Awake()
		{
			gachaponLootService = GlobalServiceLocator.Instance.Get<GachaponLootService>();
			clusterVaultService = GlobalServiceLocator.Instance.Get<ClusterVaultService>();
		}

		/// <summary>
		/// Only jackpot cards change here. N0 grouping turns 1234567 into 1,234,567 in an English
		/// culture, which replaces the ungrouped value that SetItemData wrote.
		/// </summary>
		protected void Update()
		{
			if (itemConfig.ItemType == "jackpot"){
				quantityText.SetVariable("value", clusterVaultService.AmountInVault.ToString("N0"));
				quantityText.SetImageVariable("icon", coinItem, 2, 0.8f);
			}
		}

		public void SetClicked()
		{
			isClicked = true;
		}

		public void ShowFloating()
		{
			cardAnimator.SetBool(hashFloating, true);
		}
		public void StopFloating()
		{
			cardAnimator.SetBool(hashFloating, false);
		}

		public void Show()
		{
			cardAnimator.SetBool(hashOpen, true);
		}

		public void Hide()
		{
			cardAnimator.SetBool(hashOpen, false);
		}

		public void Disable()
		{
			cardAnimator.SetBool(hashDisable, true);
		}

		public void SetCardBasedOnTheGachaponLootService(bool first)
		{
			isFirst = first;
			SetItemData();
		}

		/// <summary>
		/// isFirst selects both the item and its quantity, so it must be set before this runs.
		/// </summary>
		private void SetItemData()
		{
			itemConfig = gachaponLootService.GetNextLootItemConfig(isFirst);
			image.sprite = itemConfig.ItemSprite;
			nameText.SetData(itemConfig.Name);

			if (itemConfig.ItemType == "jackpot"){
				quantityText.SetVariable("value", clusterVaultService.AmountInVault.ToString());
				quantityText.SetImageVariable("icon", coinItem, 2, 0.8f);
			}
			else {
				// Other cards show the quantity with a trailing x, such as 3x, and clear the icon.
				quantityText.SetVariable("value", gachaponLootService.GetNextLootQuantity(isFirst) + "x");
				quantityText.SetVariable("icon", string.Empty);
			}
		}
	}
}
