using System;

namespace Sticky.Utils.NodeCore
{
	/// <summary>
	/// Names the kinds of layer (Layer.LayerType values) that a rule or an action is made for.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class FilterAttribute : Attribute
	{
		public readonly int[] LayerTypes;

		public FilterAttribute(int[] layerTypes)
		{
			LayerTypes = layerTypes;
		}
	}
}
