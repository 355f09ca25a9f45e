using Sticky.Utils.ErrorHandling;

namespace Sticky.Utils.Store
{
	/// <summary>
	/// The outcome of paying a cost or checking a requirement; a failure carries its error.
	/// </summary>
	public class TransactionResult
	{
		public readonly bool Success;
		public readonly Error Error;

		public TransactionResult(bool success, Error error = null)
		{
			Success = success;
			Error = error;
		}
	}
}
