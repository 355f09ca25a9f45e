namespace Sticky.Utils.Services
{
	/// <summary>
	/// A typed factory that builds a service from a service locator; it is covariant in the service
	/// type.
	/// </summary>
	public interface IServiceFactory<out ServiceType> : Internal.IServiceFactory where ServiceType : IService
	{
    	ServiceType Construct (IServiceLocator serviceLocator);
	}
}
