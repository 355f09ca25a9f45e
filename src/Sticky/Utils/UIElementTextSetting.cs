using System;
using UnityEngine;
using UnityEngine.UI;

namespace Sticky.Utils
{
	/// <summary>
	/// The text part of a UIElement: shows a StringItem in the Text beside it, its "{name}" variables
	/// filled in. Until SetData the item is the text set in the inspector.
	/// </summary>
	[RequireComponent(typeof(Text))]
	public class UIElementTextSetting : MonoBehaviour
	{
		[SerializeField]
		private SerializedString data;

		private StringItem item;

		private StringItem Item
		{
			get
			{
				if (item == null)
				{
					item = data != null ? data.value.Clone() : new Localization.UnlocalizedStringItem(GetComponent<Text>().text);
				}
				return item;
			}
		}

		protected void Awake()
		{
			if (data != null)
			{
				Refresh();
			}
		}

		public void SetData(StringItem data)
		{
			item = data.Clone();
			Refresh();
		}

		/// <summary>
		/// Shows the value as it prints: a number or a text.
		/// </summary>
		public void SetData(object data)
		{
			SetData(new Localization.UnlocalizedStringItem(Convert.ToString(data)));
		}

		public void SetVariable(string name, StringItem value)
		{
			Item.SetParameter(name, value);
			Refresh();
		}

		public void SetVariable(string name, object value)
		{
			Item.SetParameter(name, Convert.ToString(value));
			Refresh();
		}

		/// <summary>
		/// Puts an image in the text in place of the variable. Nothing is drawn here, so the text shows the
		/// sprite's name in brackets; the kind of image (see ImageType) and the scale change nothing.
		/// </summary>
		public void SetImageVariable(string name, Sprite sprite, int type = ImageType.RawSprite, float scale = 1f)
		{
			SetVariable(name, sprite == null ? string.Empty : "[" + sprite.name + "]");
		}

		private void Refresh()
		{
			GetComponent<Text>().text = Item.Value;
		}
	}
}
