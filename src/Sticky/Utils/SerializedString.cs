using System;
using Sticky.Utils.Localization;
using UnityEngine;

namespace Sticky.Utils
{
	/// <summary>
	/// A text set in the inspector: the localization key in a category, or, with no key, the text
	/// itself. value is the StringItem built from it, the same object on each read.
	/// </summary>
	[Serializable]
	public class SerializedString
	{
		[SerializeField] private string category;
		[SerializeField] private string key;
		[SerializeField] private string text;
		[SerializeField] private StringItem.Effect effect;

		[NonSerialized] private StringItem item;

		public string LocalizedKey
		{
			get { return key; }
		}

		public StringItem value
		{
			get
			{
				if (item == null)
				{
					item = string.IsNullOrEmpty(key) ? (StringItem)new UnlocalizedStringItem(text, effect) : new LocalizedStringItem(category, key, effect);
				}
				return item;
			}
		}

		public static SerializedString CreateUnlocalized(string text, StringItem.Effect effect)
		{
			SerializedString serializedString = new SerializedString();
			serializedString.text = text;
			serializedString.effect = effect;
			return serializedString;
		}

		public static implicit operator StringItem(SerializedString serializedString)
		{
			return serializedString.value;
		}
	}
}
