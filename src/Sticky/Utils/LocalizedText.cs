using Sticky.Utils.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace Sticky.Utils
{
	/// <summary>
	/// A Text that shows a StringItem: with a localization key set in the inspector it starts with that
	/// key's translation, else with its own text, until UpdateText gives it another.
	/// </summary>
	public class LocalizedText : Text
	{
		[SerializeField]
		private SerializedString data;

		private StringItem item;

		protected void Awake()
		{
			if (data != null && !string.IsNullOrEmpty(data.LocalizedKey))
			{
				UpdateText(data);
			}
		}

		public void UpdateText(StringItem item)
		{
			this.item = item.Clone();
			text = this.item.Value;
		}

		public void UpdateText(string text)
		{
			UpdateText(new UnlocalizedStringItem(text));
		}

		/// <summary>
		/// Makes the "{key}" variable a link: it shows the link's text, and a button named after the key is
		/// put under this text to run onClick when clicked. A text without the variable gets neither.
		/// </summary>
		public void SetButtonVariable(string key, string linkText, LinkButtonStyleSettings style, OnClickCallback onClick)
		{
			if (item == null || !item.Value.Contains("{" + key + "}"))
			{
				return;
			}
			item.SetParameter(key, linkText);
			text = item.Value;
			var link = new GameObject(key);
			link.transform.SetParent(transform, false);
			link.AddComponent<StickyButton>().SubscribeToSubmit(onClick);
		}
	}
}
