using System;
using UnityEngine;
using Sticky.Utils;

namespace Sticky.Utils
{
	/// <summary>
	/// A prefab setting with an ID that accepts data of its declared Type.
	/// </summary>
	public interface IStickyPrefabSetting {
		Type DataType { get; }
		void SetData(object data);
		string Id { get; }
	}
}
