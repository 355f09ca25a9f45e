using System;
using UnityEngine;
using Sticky.Utils;

namespace Sticky.Utils.Store {

	/// <summary>
	/// Tries to pay a cost of type T, returning a yield instruction and reporting a
	/// TransactionResult.
	/// </summary>
	public interface ICostPayer<T> where T : ICost {
		YieldInstruction AttemptPayCost( T cost, Action<TransactionResult> callback );
	}
	
}
