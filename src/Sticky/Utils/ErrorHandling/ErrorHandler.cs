using Sticky.Utils.Store;

namespace Sticky.Utils.ErrorHandling {
	/// <summary>
	/// A callback that receives a TransactionResult as its error data.
	/// </summary>
	public delegate void ErrorHandler(TransactionResult errorData);
}
