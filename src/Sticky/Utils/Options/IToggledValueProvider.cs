using UnityEngine;
using System.Collections.Generic;

namespace Sticky.Utils.Options
{
	/// <summary>
	/// A value provider that also lists all of its values.
	/// </summary>
	public interface IToggledValueProvider<T> : IValueProvider<T>
	{
		List<T> AllValues{ get; }
	}
}
