using System;
using UnityEngine;

namespace Sticky.Utils.Services {
	/// <summary>
	/// Exposes a data Type and an identifier that can be set.
	/// </summary>
	public interface IInspectable {
		Type DataType {get;}

		string Identifier { get; set;}
	}
}
