namespace Sticky.Utils.ErrorHandling
{
	/// <summary>
	/// An error: its type, one of the codes in Errors (or a service's own), and a message that may be empty.
	/// </summary>
	public class Error : ErrorObject
	{
		public readonly string ErrorType;
		public readonly string Message;

		public Error(string errorType, string message)
		{
			ErrorType = errorType;
			Message = message;
		}

		public string ErrorMessage
		{
			get { return string.IsNullOrEmpty(Message) ? ErrorType : ErrorType + ": " + Message; }
		}

		public string BriefMessage
		{
			get { return ErrorType; }
		}

		public override string ToString()
		{
			return ErrorMessage;
		}
	}
}
