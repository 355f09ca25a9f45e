using Sticky.Utils.ErrorHandling;

namespace Sticky.Utils.Ads
{
	/// <summary>
	/// No ad was filled for a zone; shown as the NO_AD_AVAILABLE popup.
	/// </summary>
	public class NoAdAvailableError : Error
	{
		public NoAdAvailableError() : base(Errors.NO_AD_AVAILABLE, string.Empty)
		{
		}
	}
}
