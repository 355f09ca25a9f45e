namespace Sticky.Utils.ErrorHandling {
	/// <summary>
	/// Exposes an ErrorEvent whose handlers receive a TransactionResult.
	/// </summary>
	public interface IErrorThrower {
		event ErrorHandler ErrorEvent;
	}
}
