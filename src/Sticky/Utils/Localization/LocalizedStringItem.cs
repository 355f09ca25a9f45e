namespace Sticky.Utils.Localization
{
	/// <summary>
	/// A StringItem whose text is the translation of a key in a category of the localization. Until
	/// the localization service is in place it shows the key.
	/// </summary>
	public class LocalizedStringItem : StringItem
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
			get { return key; }
		}
	}
}
