namespace Sticky.Utils.Store
{
	/// <summary>
	/// A price to pay; each kind of cost has its ICostPayer.
	/// </summary>
	public interface ICost
	{
	}
}
