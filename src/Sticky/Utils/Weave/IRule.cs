/*
 * Declares a keyed rule whose untyped RawValue carries a WeaveRuleType tag, along with a date
 * window, tags, metadata and a validity flag.
 */
using Sticky.Utils.Data;
using SerializableData = Sticky.Utils.Data.SerializableData;
using System;

namespace Sticky.Utils.Weave
{
	public enum WeaveRuleType
	{
		/// <summary>
		/// NONE is 0, so a default-initialised WeaveRuleType is NONE.
		/// </summary>
		NONE = 0,
		INT = 1,
		FLOAT = 2,
		STRING = 3,
		BOOL = 4,
	}

	public interface IRule
	{
		string Key { get; }
		object RawValue { get; }
		WeaveRuleType Type { get; }
		DateTime StartDate { get; }
		DateTime EndDate { get; }
		string[] Tags { get; }
		IDataContainer MetaData { get; }
		bool IsValid { get; }
	}
}
