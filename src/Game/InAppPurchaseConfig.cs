using System;
using Sticky.Utils;
using Sticky.Utils.Weave;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A product of the store: its ID in the platform's store and the quantity of the item it gives.
    /// </summary>
    [Serializable]
    public class InAppPurchaseConfig
    {
        [SerializeField]
        private string productId;
        public string ProductId { get { return productId; } }

        [SerializeField, ConstantTag(typeof(string), typeof(ItemType))]
        private string itemType;
        public string ItemType { get { return itemType; } }

        [SerializeField]
        private int quantity;
        public int Quantity { get { return quantity; } }

        [SerializeField]
        private bool bestDeal;
        public bool BestDeal { get { return bestDeal; } }

        [SerializeField]
        private Sprite productSprite;
        public Sprite ProductSprite { get { return productSprite; } }
    }
}
