using System;

namespace Sticky.Utils
{
	/// <summary>
	/// Lets the inspector offer the constants of constantsType as the values of a field of valueType.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class ConstantTagAttribute : Attribute
	{
		public readonly Type valueType;
		public readonly Type constantsType;

		public ConstantTagAttribute(Type valueType, Type constantsType)
		{
			this.valueType = valueType;
			this.constantsType = constantsType;
		}
	}
}
