using UnityEngine;

namespace Sticky.Utils.Store {
	/// <summary>
	/// Checks a requirement of type T and returns a TransactionResult.
	/// </summary>
	public interface IRequirementChecker<T> where T : IRequirement {
		TransactionResult PerformCheck( T requirement );
	}
	
}
