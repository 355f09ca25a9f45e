/*
 * Sends a store-opened analytics event with the current purchase context once, when this object
 * awakes.
 */
using UnityEngine;

using Sticky.Utils.Services;

namespace Game
{
    public class SendStoreOpenedAnalyticsEvent : MonoBehaviour
    {
        protected void Awake()
        {
            GlobalServiceLocator.Instance.Get<AnalyticsService>().SendStoreOpenedEvent(GameInAppPurchaseService.Context);
        }
    }
}
