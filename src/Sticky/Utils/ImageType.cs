namespace Sticky.Utils
{
	/// <summary>
	/// Kinds of image for UIElementTextSetting.SetImageVariable, which also takes a kind by its number.
	/// Nothing is drawn here, so the kind changes nothing.
	/// </summary>
	public static class ImageType
	{
		public const int RawSprite = 0;
		public const int RawSpriteOnLocalRight = 1;
	}
}
