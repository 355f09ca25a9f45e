using System;
using System.Collections.Generic;

namespace Sticky.Utils
{
	/// <summary>
	/// A text to show, with named parameters: each "{name}" in the text is replaced by the parameter's
	/// value, itself a text or another StringItem read when Value is.
	/// </summary>
	public abstract class StringItem
	{
		public enum Effect
		{
			NoEffect
		}

		/// <summary>
		/// Marks a localized text in debug builds; stripped where a text leaves the game.
		/// </summary>
		internal const string DEBUG_LOCALIZATION_MARKER = "\u00A7";

		protected readonly Effect effect;
		private Dictionary<string, object> parameters = new Dictionary<string, object>();

		protected StringItem(Effect effect)
		{
			this.effect = effect;
		}

		/// <summary>
		/// The text before its parameters are filled in.
		/// </summary>
		protected abstract string Text { get; }

		public string Value
		{
			get
			{
				string text = Text;
				foreach (KeyValuePair<string, object> parameter in parameters)
				{
					text = text.Replace("{" + parameter.Key + "}", parameter.Value is StringItem ? ((StringItem)parameter.Value).Value : (string)parameter.Value);
				}
				return text;
			}
		}

		public void SetParameter(string name, string value)
		{
			parameters[name] = value;
		}

		public void SetParameter(string name, StringItem value)
		{
			parameters[name] = value;
		}

		/// <summary>
		/// A copy whose parameters can be set without changing this one.
		/// </summary>
		public StringItem Clone()
		{
			StringItem clone = (StringItem)MemberwiseClone();
			clone.parameters = new Dictionary<string, object>(parameters);
			return clone;
		}

		public static string RemoveDebugLocalizationMarker(string text)
		{
			return text == null ? null : text.Replace(DEBUG_LOCALIZATION_MARKER, string.Empty);
		}

		public static implicit operator string(StringItem item)
		{
			return item == null ? null : item.Value;
		}
	}
}
