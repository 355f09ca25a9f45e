using System;

namespace Sticky.Utils
{
	/// <summary>
	/// Lets the inspector pick a type derived from baseType for a SerializedType field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class TypeDropdownAttribute : Attribute
	{
		public readonly Type baseType;

		public TypeDropdownAttribute(Type baseType)
		{
			this.baseType = baseType;
		}
	}
}
