using System;
using Sticky.Utils.Data;

namespace Sticky.Utils.Weave
{
	/// <summary>
	/// One rule as Weave sends it: key, value (a string that Type tells how to read), the dates it
	/// holds between, tags and meta data. It is valid between its dates.
	/// </summary>
	public class WeaveRule : IRule
	{
		public string Key { get; private set; }
		public object RawValue { get; private set; }
		public WeaveRuleType Type { get; private set; }
		public DateTime StartDate { get; private set; }
		public DateTime EndDate { get; private set; }
		public string[] Tags { get; private set; }
		public IDataContainer MetaData { get; private set; }

		public bool IsValid
		{
			get { return DateTime.UtcNow >= StartDate && DateTime.UtcNow < EndDate; }
		}

		public WeaveRule(DataContainer data)
		{
			Key = data.GetString("key", string.Empty);
			RawValue = data.GetString("value", string.Empty);
			Type = (WeaveRuleType)data.GetInt("type");
			StartDate = data.ContainsKey("start_date") ? data.GetDouble("start_date").UnixTimeStampToDateTime() : DateTime.MinValue;
			EndDate = data.ContainsKey("end_date") ? data.GetDouble("end_date").UnixTimeStampToDateTime() : DateTime.MaxValue;
			Tags = data.GetStringArray("tags", new string[0]);
			MetaData = data.GetDataContainer("meta_data");
		}
	}
}
