/*
 * Callback for a coupon request, carrying success, a request error and the coupon data, which
 * defaults to null.
 */
using Sticky.Utils.Events;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Services;
using Logger = Sticky.Utils.Logger;
using Sticky.Utils.Data;
using SerializableData = Sticky.Utils.Data.SerializableData;

namespace Sticky.Utils.Weave
{
	public delegate void GetCouponCallback (bool success, RequestError error, CouponData coupon = null);

}
