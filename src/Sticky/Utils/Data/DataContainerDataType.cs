using System;

namespace Sticky.Utils.Data {
	/// <summary>
	/// Tags a stored value's type; None is explicitly zero, the default.
	/// </summary>
	public enum DataContainerDataType {
		None = 0,
		String,
		Bool,
		Double,
		DataContainer,
		String_Array,
		Bool_Array,
		Double_Array,
		DataContainer_Array
	}
}
