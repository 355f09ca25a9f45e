namespace WeaveUI {
    /// <summary>
    /// How rewards show: the settings of every item, and those of one item by ID (null when
    /// unknown).
    /// </summary>
    public interface IRewardLibrary {
        RewardConfiguration[] RewardConfiguration { get; }

        RewardConfiguration GetRewardConfigurationForItem(string itemID);
    }
}
