using System;
using UnityEngine;
using Sticky.Utils;

namespace Sticky.Utils
{
	/// <summary>
	/// Exposes an identifier and the Type of the serialized data.
	/// </summary>
	public interface ISerializedClass
	{
		string Identifier{ get; }
		Type DataType{ get; }
	}

}
