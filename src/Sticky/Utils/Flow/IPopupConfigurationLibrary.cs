using Sticky.Utils.Services;

namespace Sticky.Utils.Flow {
	/// <summary>
	/// A service that exposes the array of available popup configurations.
	/// </summary>
	public interface IPopupConfigurationLibrary : IService
	{
        IPopupConfiguration [] Configuration { get; }
	}
}
