using UnityEngine;
using Sticky.Utils;

namespace Sticky.Utils.ErrorHandling
{
	/// <summary>
	/// An error that carries both a full message and a brief message.
	/// </summary>
	public interface ErrorObject
	{
		string ErrorMessage{ get; }
		string BriefMessage{ get; }
	}
}
