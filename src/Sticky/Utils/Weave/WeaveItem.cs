using System;
using UnityEngine;

namespace Sticky.Utils.Weave
{
	/// <summary>
	/// A quantity of one item type; two are equal when both match.
	/// </summary>
	[Serializable]
	public class WeaveItem
	{
		[SerializeField, ConstantTag(typeof(string), typeof(ItemType))]
		private string itemType;
		[SerializeField]
		private int quantity;

		public WeaveItem(string itemType, int quantity)
		{
			this.itemType = itemType;
			this.quantity = quantity;
		}

		public string ItemType { get { return itemType; } }
		public int Quantity { get { return quantity; } }

		/// <summary>
		/// Adds the other's quantity to this one's.
		/// </summary>
		public void Aggregate(WeaveItem weaveItem)
		{
			quantity += weaveItem.Quantity;
		}

		public override bool Equals(object obj)
		{
			WeaveItem other = obj as WeaveItem;
			return other != null && other.itemType == itemType && other.quantity == quantity;
		}

		public override int GetHashCode()
		{
			return (itemType ?? string.Empty).GetHashCode() ^ quantity;
		}
	}
}
