using System;

namespace Sticky.Utils.Weave
{
    /// <summary>
    /// A container to hold information about a claimed coupon.
    /// </summary>
    public class CouponData
    {
        /// <summary>
        /// The reward information that is associated with this coupon.
        /// </summary>
        public RewardData Reward;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="rewardData">A container to hold information about tagged and claimed item rewards.</param>
        public CouponData(RewardData rewardData)
        {
            // Reward may be null; ToString then prints nothing after the line break.
            Reward = rewardData;
        }

        /// <summary>
        /// Returns a formatted string detailing the <see cref="CouponData"/> values
        /// </summary>
        /// <returns>The formatted string</returns>
        public override string ToString()
        {
            // The reward is written on its own line, using the platform's newline.
            return "[CouponData] Reward: " + Environment.NewLine + Reward;
        }
    }
}
