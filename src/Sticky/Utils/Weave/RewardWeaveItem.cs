using Sticky.Utils.Data;

namespace Sticky.Utils.Weave
{
	/// <summary>
	/// A reward of the server: the items it gives, its ID there (-1 until the server has made it
	/// available) and whether it was claimed. Two are equal when their items are.
	/// </summary>
	public class RewardWeaveItem
	{
		public int RewardID { get; private set; }
		public string AppID { get; private set; }
		public bool WasClaimed { get; private set; }
		public WeaveItem WeaveItem { get; private set; }

		public RewardWeaveItem(int rewardID, string appID, bool wasClaimed, WeaveItem weaveItem)
		{
			RewardID = rewardID;
			AppID = appID;
			WasClaimed = wasClaimed;
			WeaveItem = weaveItem;
		}

		public bool RewardIsAvailable { get { return RewardID != -1; } }

		public void SetRewardID(int rewardID)
		{
			RewardID = rewardID;
		}

		public void SetWasClaimed(bool wasClaimed)
		{
			WasClaimed = wasClaimed;
		}

		/// <summary>
		/// Under the keys RewardClaimData reads back.
		/// </summary>
		public void Save(IDataContainer dataContainer)
		{
			dataContainer.Set("id", RewardID);
			dataContainer.Set("appId", AppID);
			dataContainer.Set("wasClaimed", WasClaimed);
			dataContainer.Set("itemType", WeaveItem.ItemType);
			dataContainer.Set("quantity", WeaveItem.Quantity);
		}

		public override bool Equals(object obj)
		{
			RewardWeaveItem other = obj as RewardWeaveItem;
			return other != null && Equals(other.WeaveItem, WeaveItem);
		}

		public override int GetHashCode()
		{
			return WeaveItem == null ? 0 : WeaveItem.GetHashCode();
		}
	}
}
