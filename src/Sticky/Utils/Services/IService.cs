namespace Sticky.Utils.Services
{
	/// <summary>
	/// Marks a class that the service locator keeps, one instance a type.
	/// </summary>
	public interface IService
	{
	}
}
