namespace Sticky.Utils.Effects
{
	/// <summary>
	/// The kind of image for UIElementTextSetting.SetImageVariable that sits in the text as a sprite glyph
	/// (see ImageType for the others).
	/// </summary>
	public static class ImageParam
	{
		public const int SPRITE = 2;
	}
}
