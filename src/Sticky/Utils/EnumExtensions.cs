using System;

namespace Sticky.Utils
{
	public static class EnumExtensions
	{
		/// <summary>
		/// True when every bit of the flags is set in the value.
		/// </summary>
		public static bool HasFlags(this Enum value, Enum flags)
		{
			long flagBits = Convert.ToInt64(flags);
			return (Convert.ToInt64(value) & flagBits) == flagBits;
		}
	}
}
