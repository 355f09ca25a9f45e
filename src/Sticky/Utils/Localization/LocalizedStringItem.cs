using Sticky.GameLocalizer;
using Sticky.Utils.Services;

namespace Sticky.Utils.Localization
{
	/// <summary>
	/// A StringItem whose text is the translation of a key in a category of the localization; a key the
	/// localization lacks shows as itself.
	/// </summary>
	public class LocalizedStringItem : StringItem, LocalizedItem<string>
	{
		private readonly string category;
		private readonly string key;

		public LocalizedStringItem(string category, string key, Effect effect = Effect.NoEffect) : base(effect)
		{
			this.category = category;
			this.key = key;
		}

		protected override string Text
		{
			get { return GlobalServiceLocator.Instance.Get<LocalizationService>().Translate(category, key); }
		}
	}
}
