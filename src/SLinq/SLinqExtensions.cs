/*
 * Forwards a fixed set of query operators straight to System.Linq's Enumerable, so laziness,
 * exceptions and results are exactly the library's.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SLinq
{
    /// <summary>
    /// The query operators that files importing SLinq use, handed to System.Linq.
    /// </summary>
    public static class SLinqExtensions
    {
        /// <summary>
        /// Lazy: the predicate runs only while the result is enumerated, and again on every new
        /// enumeration.
        /// </summary>
        public static IEnumerable<T> Where<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            return Enumerable.Where(source, predicate);
        }

        public static IOrderedEnumerable<T> OrderBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            return Enumerable.OrderBy(source, keySelector);
        }

        /// <summary>
        /// Throws InvalidOperationException when nothing matches; a null source throws
        /// ArgumentNullException.
        /// </summary>
        public static T First<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            return Enumerable.First(source, predicate);
        }

        /// <summary>
        /// Returns default(T) on an empty source: null for a class, 0 for int.
        /// </summary>
        public static T FirstOrDefault<T>(this IEnumerable<T> source)
        {
            return Enumerable.FirstOrDefault(source);
        }

        /// <summary>
        /// Throws InvalidOperationException on an empty source.
        /// </summary>
        public static T Last<T>(this IEnumerable<T> source)
        {
            return Enumerable.Last(source);
        }

        public static bool Any<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            return Enumerable.Any(source, predicate);
        }

        /// <summary>
        /// Enumerates the whole source unless it is a collection that knows its count.
        /// </summary>
        public static int Count<T>(this IEnumerable<T> source)
        {
            return Enumerable.Count(source);
        }

        public static List<T> ToList<T>(this IEnumerable<T> source)
        {
            return Enumerable.ToList(source);
        }

        public static T[] ToArray<T>(this IEnumerable<T> source)
        {
            return Enumerable.ToArray(source);
        }
    }
}
