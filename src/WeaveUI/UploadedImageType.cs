namespace WeaveUI
{
	/// <summary>
	/// The kinds of uploaded image an ImageURLContainer entry may be tagged with.
	/// </summary>
	public static class UploadedImageType
	{
		public const string AVATAR = "AVATAR";
	}
}
