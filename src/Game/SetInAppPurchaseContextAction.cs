/*
 * Node action that, when activated, writes its serialized purchase context into the static
 * GameInAppPurchaseService.Context.
 */
using Sticky.Utils.NodeCore;
using UnityEngine;

namespace Game
{
    public class SetInAppPurchaseContextAction : Action
    {
        [SerializeField]
        private CurrencyPurchaseContext purchaseContext;

        public override void OnActivate()
        {
            GameInAppPurchaseService.Context = purchaseContext;

        }

    }
}
