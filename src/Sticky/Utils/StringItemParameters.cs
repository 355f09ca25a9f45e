using Sticky.Utils.Data;

namespace Sticky.Utils
{
	public static class StringItemParameters
	{
		/// <summary>
		/// A copy of the item with every key of the metadata set as a parameter of its value.
		/// </summary>
		public static StringItem SetFromMetaData(StringItem item, IDataContainer metaData)
		{
			StringItem updated = item.Clone();
			foreach (string key in metaData.GetKeys())
			{
				updated.SetParameter(key, metaData.GetString(key, string.Empty));
			}
			return updated;
		}
	}
}
