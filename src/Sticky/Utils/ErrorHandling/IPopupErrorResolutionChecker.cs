using Sticky.Utils.Services;
using Sticky.Utils;

namespace Sticky.Utils.ErrorHandling
{
	/// <summary>
	/// Decides whether an error counts as resolved, consulting a service locator.
	/// </summary>
	public interface IPopupErrorResolutionChecker
	{
		bool EvaluateErrorResolved(Error error, IServiceLocator serviceLocator);
	}
}
