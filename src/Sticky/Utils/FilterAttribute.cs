using System;

namespace Sticky.Utils
{
	/// <summary>
	/// Limits the class to the layer types given by their values.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class FilterAttribute : Attribute
	{
		public readonly int[] layerTypes;

		public FilterAttribute(int[] layerTypes)
		{
			this.layerTypes = layerTypes;
		}
	}
}
