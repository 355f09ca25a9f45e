namespace Sticky.Utils.Localization
{
	/// <summary>
	/// A StringItem whose text is shown as given.
	/// </summary>
	public class UnlocalizedStringItem : StringItem
	{
		private readonly string text;

		public UnlocalizedStringItem(string text, Effect effect = Effect.NoEffect) : base(effect)
		{
			this.text = text;
		}

		protected override string Text
		{
			get { return text; }
		}
	}
}
