/*
 * Callback for a reward claim, carrying success, a request error and optional claimed-reward data
 * that defaults to null.
 */
using Sticky.Utils.Events;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Services;
using Logger = Sticky.Utils.Logger;
using Sticky.Utils.Data;
using SerializableData = Sticky.Utils.Data.SerializableData;

namespace Sticky.Utils.Weave
{
	public delegate void ClaimRewardsHandler (bool success, RequestError error, RewardClaimData reward = null);
}
