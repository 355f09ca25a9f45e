/*
 * Holds one VaultItem together with its RangedReward array; both references are set once in the
 * constructor and exposed only through getters.
 */
namespace Sticky.Utils.Weave
{
    public class Vault
    {
        private VaultItem item;
        private RangedReward[] rewards;

        public Vault(VaultItem item, RangedReward[] rewards)
        {
            this.item = item;
            this.rewards = rewards;
        }

        public VaultItem Item
        {
            get { return item; }
        }

        public RangedReward[] Rewards
        {
            get { return rewards; }
        }
    }
}
