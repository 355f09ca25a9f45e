using System;

namespace Sticky.Utils
{
	/// <summary>
	/// The look of the link buttons that a LocalizedText puts in its text, set in the inspector. Nothing is
	/// drawn here, so it holds no values.
	/// </summary>
	[Serializable]
	public class LinkButtonStyleSettings
	{
	}
}
