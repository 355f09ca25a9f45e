using System.Collections.Generic;
using System.Linq;

namespace Sticky.Utils
{
	public static class DictionaryExtensions
	{
		/// <summary>
		/// Sets the value under the key, adding the key when it is missing.
		/// </summary>
		public static void SetOrCreate<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
		{
			dictionary[key] = value;
		}

		/// <summary>
		/// "{key: value, key: value}" for logs; a null dictionary gives "null".
		/// </summary>
		public static string ToStringKVP<TKey, TValue>(this IDictionary<TKey, TValue> dictionary)
		{
			if (dictionary == null)
			{
				return "null";
			}
			return "{" + string.Join(", ", dictionary.Select(pair => pair.Key + ": " + pair.Value)) + "}";
		}
	}
}
