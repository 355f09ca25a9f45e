using System;

namespace Sticky.Utils.Data
{
	/// <summary>
	/// Data in a form the engine serializes. Only named by using-aliases in the interfaces beside the
	/// users' and Weave's data, so it has no members yet.
	/// </summary>
	[Serializable]
	public class SerializableData
	{
	}
}
