using System;

namespace Sticky.Utils.Entities
{

	/// <summary>
	/// A disposable source of a positioned target, with a flag saying whether a target exists.
	/// </summary>
	public interface ITargetProvider : IDisposable
	{
		IPositioned Target {get;}

		bool HasTarget{ get; }
	}
}
