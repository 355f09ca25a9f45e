using System.Collections.Generic;
using UnityEngine;

namespace Sticky.Utils.Serialization
{
	/// <summary>
	/// A drawer for data entries tied to its tags; Draw returns a bool.
	/// </summary>
	public interface ICustomDataDrawer {
		IEnumerable<string> Tags { get;  }
		bool Draw(DataEntry entry);
	}
}
