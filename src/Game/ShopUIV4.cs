/*
 * Builds the coin shop from the in-app product list and keeps it in step with the pending in-game
 * purchase. Awake creates one StoreItemViewV4 per product and glows the first pack that covers the
 * missing coins. It then runs Update once, so the texts are right before the first frame. Each
 * Update shows the needed-coins text, or closes the shop through the communication channel once
 * the shortfall is gone, and reveals best-deal badges after the opening animation settles. A click
 * locks the buttons until the purchase callback returns.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Injection;

namespace Game
{
    public class ShopUIV4 : MonoBehaviour, ICommunicant
    {
        [SerializeField]
        private UIElement backButtonElement;
        [SerializeField]
        private GameObject overlay;
        [SerializeField]
        private GameObject storeListView;
        [SerializeField]
        private GameObject storeItemPrefab;
        [SerializeField]
        private UIElement shopTextElement;
        [SerializeField]
        private UIElement youNeedMoreCoinsElement;

        private GameObject lastBestValue;
        private GameInAppPurchaseService gameInAppPurchaseService;
        private InGamePurchaseService gamePurchaseService;

        private AnalyticsService analyticsService;

        private Animator canvasAnimator;
        /// <summary>
        /// Becomes true once the canvas animator reaches IdleInScreen, so the best-deal badges are
        /// turned on only once.
        /// </summary>
        private bool isOpen = false;
        private IEventDispatcher communicationChannel;
        private StickyButton backButton => backButtonElement.Get<StickyButton>();
        private UIElementTextSetting youNeedMoreCoinsText => youNeedMoreCoinsElement.Get<UIElementTextSetting>();
        private List<StoreItemViewV4> bestDealItems = new List<StoreItemViewV4>();

        /// <summary>
        /// Must be called before any frame where the pending item's shortfall is gone, since
        /// SetDifference then invokes CloseEvent on this channel.
        /// </summary>
        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
        {
            this.communicationChannel = communicationChannel;
        }

        protected void Awake()
        {
            analyticsService = GlobalServiceLocator.Instance.Get<AnalyticsService>();
            canvasAnimator = gameObject.GetComponentInChildren<Canvas>().GetComponent<Animator>();
            gameInAppPurchaseService = GlobalServiceLocator.Instance.Get<GameInAppPurchaseService>();            
            gamePurchaseService = GlobalServiceLocator.Instance.Get<InGamePurchaseService>();

            youNeedMoreCoinsElement.gameObject.SetActive(false);
            shopTextElement.gameObject.SetActive(true);

            SetItems();

            Update();

            // Runs after SetItems, so the best-deal views it just collected are enabled too.
            SetInteractive(true);
        }

        protected void Update()
        {
            SetDifference();
            SetBestDeals();
        }

        private void SetBestDeals()
        {
            if (!isOpen)
            {
                if (canvasAnimator.GetCurrentAnimatorStateInfo(0).IsName("IdleInScreen"))
                {
                    isOpen = true;
                    foreach( StoreItemViewV4 view in bestDealItems ) {
                        view.SetBestDeal();
                    }
                }
            }
        }

        private void SetItems()
        {
            var needGlown = false;
            foreach (InAppPurchaseData inAppPurchaseData in gameInAppPurchaseService.GetProducts())
            {
                var itemInstance = Instantiate(storeItemPrefab);
                itemInstance.transform.SetParent(storeListView.transform, false);

                var itemView = itemInstance.GetComponent<StoreItemViewV4>();
                itemView.StoreItemClickedEvent += OnStoreItemClickedEvent;
                itemView.Initialize(inAppPurchaseData);

                if( inAppPurchaseData.Config.BestDeal ) {
                    bestDealItems.Add( itemView );
                }

                // needGlown limits the glow to the first product in list order whose quantity
                // covers the shortfall; e.g. with a shortfall of 150 and packs of 100, 200 and
                // 500, only the 200 pack glows.
                if (gamePurchaseService.Difference > 0 && !needGlown)
                {
                    if (inAppPurchaseData.Config.Quantity >= gamePurchaseService.Difference)
                    {
                        itemView.SetGlow();
                        needGlown = true;
                    }
                }
            }
        }

        private void OnStoreItemClickedEvent(string productId)
        {
            SetInteractive(false);

            analyticsService.SendStoreItemClickedEvent(GameInAppPurchaseService.Context, productId);

            // The buttons come back in the callback whether or not the purchase succeeded.
            gameInAppPurchaseService.BuyProductID(productId, (bool success) =>
            {
                SetInteractive(true);
            });
        }

        private void SetInteractive(bool interactive)
        {
            // The overlay is shown while locked; only the best-deal views and the back button are
            // switched, and other item buttons are not.
            overlay.SetActive(!interactive);
            backButton.interactable = interactive;
            foreach( StoreItemViewV4 view in bestDealItems ) {
                view.SetInteractive( interactive );
            }
        }

        private void SetDifference()
        {
            // While an item is pending and coins are short, the shop text gives way to a "need
            // more" text with the price icon and the shortfall; with no price config, the texts
            // stay as they are.
            if (!string.IsNullOrEmpty(gamePurchaseService.ItemId) && gamePurchaseService.Difference > 0)
            {
                if (gamePurchaseService.PriceConfig != null)
                {
                    shopTextElement.gameObject.SetActive(false);
                    youNeedMoreCoinsElement.gameObject.SetActive(true);

                    youNeedMoreCoinsText.SetImageVariable("icon", gamePurchaseService.PriceConfig.ItemSprite);
                    youNeedMoreCoinsText.SetVariable("value", gamePurchaseService.Difference.ToString());
                }
            } else if (!string.IsNullOrEmpty(gamePurchaseService.ItemId) )
            {
                // A pending item with no shortfall left closes the shop, and this is sent on every
                // frame the condition holds.
                communicationChannel.Invoke(new CloseEvent());
            }
            else
            {
                youNeedMoreCoinsElement.gameObject.SetActive(false);
                shopTextElement.gameObject.SetActive(true);
            }
        }
    }
}
