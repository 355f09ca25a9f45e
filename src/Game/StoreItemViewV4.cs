/*
 * One pack row in the coin shop: it shows the quantity, the matching product image and the
 * localized store price, and raises StoreItemClickedEvent with the product id when its buy button
 * is pressed. ShopUIV4 can also tint it, show its best-deal badge or lock its button.
 */
using UnityEngine;
using UnityEngine.UI;

using Sticky.Utils;
using Sticky.Utils.Services;

namespace Game
{
    public class StoreItemViewV4 : MonoBehaviour
    {
        [SerializeField]
        private Color32 needColor;
        [SerializeField]
        private Image backgroundImage;
        [SerializeField]
        private Image[] productImages;
        [SerializeField]
        private GameObject bestDealRoot;

        [SerializeField]
        private UIElement amountElement;
        [SerializeField]
        private StickyButton buyButton;
        [SerializeField]
        private UIElement buyTextElement;

        private GameInAppPurchaseService gameInAppPurchaseService;

        private InAppPurchaseData inAppPurchaseData;

        private UIElementTextSetting amountText => amountElement.Get<UIElementTextSetting>();
        private UIElementTextSetting buyText => buyTextElement.Get<UIElementTextSetting>();

        public delegate void StoreItemClickedHandler(string productId);
        /// <summary>
        /// Starts with an empty delegate, so raising it with no subscribers does not throw.
        /// </summary>
        public event StoreItemClickedHandler StoreItemClickedEvent = delegate { };

        protected void Awake()
        {
            gameInAppPurchaseService = GlobalServiceLocator.Instance.Get<GameInAppPurchaseService>();
            // The best-deal badge stays hidden until SetBestDeal is called.
            bestDealRoot.SetActive( false );
        }

        public void Initialize(InAppPurchaseData inAppPurchaseData)
        {
            this.inAppPurchaseData = inAppPurchaseData;
            // N0 formats the quantity with culture group separators and no decimals.
            amountText.SetData(this.inAppPurchaseData.Config.Quantity.ToString("N0"));

            Sprite itemSprite =this.inAppPurchaseData.Config.ProductSprite;
            foreach(Image img in productImages)
            {
                // Each image stays visible only if its sprite is the config's ProductSprite, so
                // none or several may show.
                img.gameObject.SetActive(img.sprite == itemSprite);
            }

            buyText.SetData(inAppPurchaseData.Product.metadata.localizedPriceString);
            // The lambda reads the field at click time, and each Initialize call adds another
            // listener.
            buyButton.onClick.AddListener(() => OnItemClicked( this.inAppPurchaseData.Config.ProductId ) );
        }

        public void SetGlow()
        {
            backgroundImage.color = needColor;
        }

        public void SetBestDeal()
        {
            bestDealRoot.SetActive( true );
        }

        public void SetInteractive( bool interactive )
        {
            buyButton.interactable = interactive;
        }

        private void OnItemClicked(string productId)
        {
            StoreItemClickedEvent(productId);
        }
    }
}
