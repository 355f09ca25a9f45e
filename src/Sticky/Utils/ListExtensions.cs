using System.Collections.Generic;
using System.Linq;

namespace Sticky.Utils
{
	public static class ListExtensions
	{
		private static readonly System.Random random = new System.Random();

		/// <summary>
		/// Puts the list in a random order (Fisher-Yates) drawn from the given generator.
		/// </summary>
		public static void Shuffle<T>(this IList<T> list, System.Random generator)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				int j = generator.Next(i + 1);
				T item = list[i];
				list[i] = list[j];
				list[j] = item;
			}
		}

		/// <summary>
		/// One element picked at random, or the default value when there is none.
		/// </summary>
		public static T Random<T>(this IEnumerable<T> items)
		{
			List<T> list = items.ToList();
			return list.Count == 0 ? default(T) : list[random.Next(list.Count)];
		}
	}
}
