using Sticky.Utils.Services;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The game's analytics events. There is no analytics backend here, so each event goes to the log.
    /// </summary>
    public class AnalyticsService : IService
    {
        public void SendStoreOpenedEvent(CurrencyPurchaseContext context)
        {
            Send("StoreOpened context=" + context);
        }

        public void SendStoreItemClickedEvent(CurrencyPurchaseContext context, string productId)
        {
            Send("StoreItemClicked context=" + context + " product=" + productId);
        }

        public void SendAdOfferEvent(string zone)
        {
            Send("AdOffer zone=" + zone);
        }

        public void SendLevelUpEvent(int level)
        {
            Send("LevelUp level=" + level);
        }

        private void Send(string analyticsEvent)
        {
            Debug.Log("[Analytics] " + analyticsEvent);
        }
    }
}
