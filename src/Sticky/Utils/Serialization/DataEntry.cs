using System;

namespace Sticky.Utils.Serialization
{
	/// <summary>
	/// One entry of serialized data as an ICustomDataDrawer draws it. Nothing reads its contents, so it
	/// has no members yet.
	/// </summary>
	[Serializable]
	public class DataEntry
	{
	}
}
