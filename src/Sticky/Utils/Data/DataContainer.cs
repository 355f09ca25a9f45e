/*
 * Stores values in one dictionary under string keys. Set normalizes each value on the way in, and
 * the typed getters convert on the way out through the shared private Get. Normalize keeps
 * strings, bools, containers and their arrays as they are, turns other sequences into arrays and
 * every other value into a double, so an int that is set comes back as a double that GetInt
 * converts. Get returns the default on a missing key or a failed conversion, and with
 * createIfMissing it first stores that default under the key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Sticky.Utils.Data
{
	/// <summary>
	/// The framework's store of typed values (see IDataContainer). Set keeps numbers as doubles and
	/// lists as arrays, the types that DataContainerJSONSerializer writes and reads back.
	/// </summary>
	public class DataContainer : IDataContainer
	{
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		internal IEnumerable<KeyValuePair<string, object>> Values
		{
			get { return values; }
		}

		public int Count
		{
			get { return values.Count; }
		}

		public bool ContainsKey(string key)
		{
			return values.ContainsKey(key);
		}

		public string[] GetKeys()
		{
			return values.Keys.ToArray();
		}

		public bool GetBool(string key, bool defaultValue = false)
		{
			return Get(key, defaultValue, false);
		}

		public int GetInt(string key, int defaultValue = 0)
		{
			return Get(key, defaultValue, false);
		}

		public float GetFloat(string key, float defaultValue = 0f)
		{
			return Get(key, defaultValue, false);
		}

		public double GetDouble(string key, double defaultValue = 0d)
		{
			return Get(key, defaultValue, false);
		}

		public string GetString(string key, string defaultValue = null)
		{
			return Get(key, defaultValue, false);
		}

		/// <summary>
		/// A missing key reads as an empty array.
		/// </summary>
		public string[] GetStringArray(string key)
		{
			return Get(key, new string[0], false);
		}

		public string[] GetStringArray(string key, string[] defaultValue, bool createIfMissing = false)
		{
			return Get(key, defaultValue ?? (createIfMissing ? new string[0] : null), createIfMissing);
		}

		public DataContainer GetDataContainer(string key, DataContainer defaultValue = null, bool createIfMissing = false)
		{
			return Get(key, defaultValue ?? (createIfMissing ? new DataContainer() : null), createIfMissing);
		}

		public DataContainer[] GetDataContainerArray(string key, DataContainer[] defaultValue = null, bool createIfMissing = false)
		{
			return Get(key, defaultValue ?? (createIfMissing ? new DataContainer[0] : null), createIfMissing);
		}

		public void Set<T>(string key, T value)
		{
			values[key] = Normalize(value);
		}

		public void RemoveKey(string key)
		{
			values.Remove(key);
		}

		public void Clear()
		{
			values.Clear();
		}

		private T Get<T>(string key, T defaultValue, bool createIfMissing)
		{
			object value;
			if (!values.TryGetValue(key, out value))
			{
				if (createIfMissing)
				{
					// The stored default is the same object that is returned, so a container or
					// array created here and handed back is the one kept in the store.
					values[key] = defaultValue;
				}
				return defaultValue;
			}
			try
			{
				return (T)ConvertTo(value, typeof(T));
			}
			catch (Exception)
			{
				// A failed conversion, such as "abc" read by GetInt, throws inside ConvertTo and
				// falls back to the default.
				return defaultValue;
			}
		}

		private static object ConvertTo(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value))
			{
				return value;
			}
			// Converts element by element, so an object[] of strings can be read as a string[];
			// one failing element makes the whole read return the default.
			if (type.IsArray && value is Array)
			{
				Array source = (Array)value;
				Array array = Array.CreateInstance(type.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
				{
					array.SetValue(ConvertTo(source.GetValue(i), type.GetElementType()), i);
				}
				return array;
			}
			// Uses the invariant culture so that string-to-number reads do not depend on the
			// device's locale; a stored 2.7 read by GetInt gives 3, since Convert rounds rather
			// than truncates.
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		private static object Normalize(object value)
		{
			// A string is IEnumerable, so it has to be caught here before the sequence cases
			// below.
			if (value == null || value is string || value is bool || value is DataContainer || value is string[] || value is bool[] || value is DataContainer[])
			{
				return value;
			}
			if (value is IEnumerable<DataContainer>)
			{
				return ((IEnumerable<DataContainer>)value).ToArray();
			}
			if (value is IEnumerable<string>)
			{
				return ((IEnumerable<string>)value).ToArray();
			}
			if (value is IEnumerable)
			{
				// Other sequences, such as a double[] or a List<int>, become an object[] whose
				// items are normalized one by one, so the numbers inside become doubles.
				return ((IEnumerable)value).Cast<object>().Select(Normalize).ToArray();
			}
			// Anything else has to convert to double; a value that cannot be converted throws
			// here, so Set fails instead of storing it.
			return Convert.ToDouble(value, CultureInfo.InvariantCulture);
		}
	}
}
