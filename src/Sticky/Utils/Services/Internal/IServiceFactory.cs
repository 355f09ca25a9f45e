namespace Sticky.Utils.Services.Internal
{
	/// <summary>
	/// The non-generic base of IServiceFactory&lt;T&gt;, so the locator can hold factories of any service type.
	/// </summary>
	public interface IServiceFactory
	{
	}
}
