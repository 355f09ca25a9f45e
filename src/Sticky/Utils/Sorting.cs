using System;

namespace Sticky.Utils
{
	/// <summary>
	/// In-place sorting; QuickSort is not stable, so equal elements may change order.
	/// </summary>
	public static class Sorting
	{
		public static void QuickSort<T>(T[] array, Comparison<T> comparison)
		{
			Array.Sort(array, comparison);
		}
	}
}
