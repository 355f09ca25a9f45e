using System;

namespace Sticky.Utils
{
	/// <summary>
	/// Marks a field that names a resource of the given type, loaded only when needed.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class WeakResourceAttribute : Attribute
	{
		public readonly Type resourceType;

		public WeakResourceAttribute(Type resourceType)
		{
			this.resourceType = resourceType;
		}
	}
}
