/*
 * Pairs an item identifier with a quantity, set once in the constructor through readonly fields.
 */
namespace Sticky.Utils.Weave
{
    public class VaultItem
    {
    	public readonly string ItemID;
        public readonly int ItemQuantity;

        public VaultItem(string itemID, int itemQuantity)
        {
        	this.ItemID = itemID;
            this.ItemQuantity = itemQuantity;
        }
    }
}
