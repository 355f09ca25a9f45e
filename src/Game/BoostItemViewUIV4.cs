/*
 * Displays one boost row: its icon, the owned quantity from the inventory and, if a name element
 * is set, the boost name. Data comes from Initialize and is re-read every frame, so inventory
 * changes show up without any event. When the row has a Button, a tap asks BoostService to
 * activate that boost from the inventory.
 */
namespace Game
{
	using Sticky.Utils;
	using Sticky.Utils.Services;
	using UnityEngine.Assertions;
	using UnityEngine;
	using UnityEngine.UI;

	public class BoostItemViewUIV4 : MonoBehaviour
	{
		// PRIVATE AND PROTECTED MEMBERS

		[SerializeField] 
		private Image boostImageIcon;

		[SerializeField] 
		private UIElement boostNumberElement;

		[SerializeField] 
		private UIElement boostNameElement;

		/// <summary>
		/// These properties look up the setting on each access instead of caching it.
		/// </summary>
		private UIElementTextSetting boostNumberText { get { return boostNumberElement.Get<UIElementTextSetting>(); } }
		private UIElementTextSetting boostNameText { get { return boostNameElement.Get<UIElementTextSetting>(); } }
		private UIElementTextColorSetting boostNumberTextColor { get { return boostNumberElement.Get<UIElementTextColorSetting>(); } }

		private BoostItemData boostItemData;
		private InventoryService inventoryService;


		// MonoBehaviour

		protected void Awake()
		{
			inventoryService = GlobalServiceLocator.Instance.Get<InventoryService>();
			// A row with a button activates its boost from the inventory when tapped.
			Button button = GetComponent<Button>();
			if (button != null) {
				// The lambda reads boostItemData at click time, so Initialize must have run before
				// the first tap.
				button.onClick.AddListener(() => GlobalServiceLocator.Instance.Get<BoostService>().AttemptActivateBoostFromInventory(boostItemData.ItemData.Config.ItemType));
			}
		}

		protected void Update()
		{
			// Nothing is drawn until Initialize supplies data. After that, the icon, quantity text
			// and name are rewritten every frame.
			if(boostItemData != null ) {
				boostImageIcon.sprite = boostItemData.ItemData.Config.ItemSprite;
				boostNumberText.SetData(inventoryService.GetItemQuantity(boostItemData.ItemData.Config.ItemType).ToString());
				SetName();
			}
		}

		private void SetName()
		{			
			// The name element is optional; rows without one skip the name.
			if (null != boostNameElement) {
				boostNameText.SetData (boostItemData.ItemData.Config.Name);
			}
		}

		public void Initialize(BoostItemData boostItemData)
		{
			this.boostItemData = boostItemData;
		}

	}

}
