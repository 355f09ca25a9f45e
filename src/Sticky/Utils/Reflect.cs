using System;

namespace Sticky.Utils
{
	/// <summary>
	/// Creates objects of types known only at run time, such as the event type a serialized field
	/// names.
	/// </summary>
	public static class Reflect
	{
		public static object Instantiate(this string typeFullName)
		{
			return Instantiate(Type.GetType(typeFullName));
		}

		public static object Instantiate(Type type, params object[] arguments)
		{
			return Activator.CreateInstance(type, arguments);
		}
	}
}
