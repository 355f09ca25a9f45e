using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Sticky.Utils.Entities
{
	/// <summary>
	/// A disposable tagged entity. It is queried by single tag or by tag sets, matching all or any
	/// of them, with each set passed as a list or a parameter array.
	/// </summary>
	public interface IEntity : IDisposable {
		IEnumerable<string> Tags{ get; }

		bool Disposed{ get; }

		bool HasTag(string tag);
		bool HasAll(List<string> tagset);
		bool HasAll(params string[] tagset);
		bool HasAny(List<string> tagset);
		bool HasAny(params string[] tagset);
	}
}
