namespace Sticky.Utils.Data
{
	/// <summary>
	/// A set of typed values under string keys: strings, bools, numbers (kept as doubles), nested
	/// containers and arrays of these. A getter converts what is stored where it can and returns its
	/// default when the key is missing or the value does not convert; with createIfMissing a missing
	/// key is stored with the default (an empty container or array when that is null).
	/// </summary>
	public interface IDataContainer
	{
		bool ContainsKey(string key);
		string[] GetKeys();

		bool GetBool(string key, bool defaultValue = false);
		int GetInt(string key, int defaultValue = 0);
		double GetDouble(string key, double defaultValue = 0d);
		string GetString(string key, string defaultValue = null);
		DataContainer GetDataContainer(string key, DataContainer defaultValue = null, bool createIfMissing = false);
		DataContainer[] GetDataContainerArray(string key, DataContainer[] defaultValue = null, bool createIfMissing = false);

		void Set<T>(string key, T value);
	}
}
