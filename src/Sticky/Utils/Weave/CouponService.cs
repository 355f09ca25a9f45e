using Sticky.Utils.Data;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Services;
using System.Collections.Generic;

namespace Sticky.Utils.Weave
{
    /// <summary>
    /// Claims coupon codes, retrying a failed claim at most once after the error resolver reports
    /// it recovered, such as after a fresh login.
    /// </summary>
    public class CouponService: IService
    {
        private WeaveRequestService weaveRequestService;
        private WeaveRequestErrorResolver weaveRequestErrorResolver;
        private const string prefix_context = "GetCoupon_";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="weaveRequestService">The <see cref="WeaveRequestService"/> instance to use for coupon requests.</param>
        /// <param name="weaveRequestErrorResolver">The <see cref="WeaveRequestErrorResolver"/> instance to use response error resolution.</param>
        public CouponService(WeaveRequestService weaveRequestService,
                             WeaveRequestErrorResolver weaveRequestErrorResolver)
        {
            this.weaveRequestService = weaveRequestService;
            this.weaveRequestErrorResolver = weaveRequestErrorResolver;
        }

        /// <summary>
        /// Claim a Weave Coupon inside of your game.
        /// </summary>
        /// <param name="code">The coupon code.</param>
        /// <param name="callback"><see cref="GetCouponCallback"/> delegate that handles the results from the request. If successful the parameter `coupon` represents the coupon data instance; if unsuccessful the parameter `error` represents the error that occured.</param>
        /// <example>
        /// AnyClass code with ServiceLocator.Instance;
        /// 
        /// CouponService couponService = ServiceLocator.Instance.Get&lt;CouponService&gt;() as CouponService;
        /// 
        /// couponService.ClaimCoupon("USER10_feed", (bool success, RequestError error, CouponData coupon) => 
        /// {
        ///     if (success)
        ///     {
        ///         Debug.Log("Claimed Coupon: " + coupon.ToString());
        /// 
        ///         if(coupon.Reward != null)
        ///         {
        ///             Debug.Log("Coupon Found: " + coupon.Reward.ToString());
        ///         }
        ///     }
        ///     else
        ///     {
        ///         Debug.LogWarning("Unable to get coupon: " + error.ToString());
        ///     }
        /// });
        /// </example>
        public void ClaimCoupon(string code, GetCouponCallback callback)
        {
            PerformClaimCoupon(code, callback, false);
        }

        //Handles resolving request issues like 401 errors
        private void PerformClaimCoupon(string code, GetCouponCallback callback, bool isRetry)
        {
            // The retry flag stops the loop: a second failure goes straight to the caller instead
            // of resolving again.
            GetCouponCallback internalCallback = delegate (bool success, RequestError error, CouponData coupon)
            {
                if(success || isRetry)
                {
                    callback(success, error, coupon);
                }
                else
                {
                    // Only the first failure reaches the resolver, which returns true only after a
                    // 401 and a successful auto login.
                    weaveRequestErrorResolver.ResolveError(error, delegate(bool resolveSuccess)
                    {
                        if(resolveSuccess)
                        {
                            // The retry builds a new request from the same code and the caller's
                            // original callback, so the caller is called back exactly once.
                            PerformClaimCoupon(code, callback, true);
                        }
                        else
                        {
                            // When the error cannot be resolved, the first request's error is
                            // passed on unchanged.
                            callback(success, error, coupon);
                        }
                    });
                }
            };

            PerformClaimCouponRequest(code, internalCallback);
        }

        //Kicks off the request
        private void PerformClaimCouponRequest(string code, GetCouponCallback callback)
        {
            // The code is added to the path as given, with no escaping, so characters such as
            // slashes change the route.
            weaveRequestService.PerformRequest("coupons/" + code, 
                                               true,
                                               delegate(WeaveRequestResult result)
                                               {
                                                   ProcessClaimCouponRequestResult(result, callback);
                                               },
                                               null, 
                                               true);
        }

        //Builds up internal objects
        private void ProcessClaimCouponRequestResult(WeaveRequestResult result, GetCouponCallback callback)
        {
            if (result.Error != null)
            {
                callback(false, result.Error, null);

                return;
            }

            // Stays null when the response has no data or rewards node, yet the claim is still
            // reported as a success.
            CouponData couponData = null;

            DataContainer dataContainer = DataContainerJSONSerializer.Deserialize(result.ResponseText);
            DataContainer dataValues = dataContainer.GetDataContainer("data");

            if(dataValues != null)
            {
                DataContainer[] rewardsArray = dataValues.GetDataContainerArray("rewards");

                if(rewardsArray != null)
                {
                    List<WeaveItem> validClaimedItems = new List<WeaveItem>();

                    // Each entry becomes one item; a missing id becomes an empty string and
                    // quantity falls back to GetInt's default.
                    foreach (DataContainer claimedRewardItemsContainer in rewardsArray)
                    {
                        //Contains items the node has rewarded
                        validClaimedItems.Add(new WeaveItem(claimedRewardItemsContainer.GetString("id", string.Empty),
                                                            claimedRewardItemsContainer.GetInt("quantity")));
                    }

                    //containers that hold information on claimed items
                    RewardData rewardData = new RewardData
                        (
                            validClaimedItems.ToArray(),
                            string.Empty
                        );

                    couponData = new CouponData(rewardData);
                }
            }

            // Success with a null coupon means the server accepted the code but sent no rewards
            // list.
            callback(true, null, couponData);
        }
    }
}
