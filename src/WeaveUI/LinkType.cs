namespace WeaveUI
{
	/// <summary>
	/// The kind of a link in a post, as stored under "linkType"; 0 (missing) is none of them.
	/// </summary>
	public enum LinkType
	{
		HYPERLINK = 1,
		USERNAME = 2,
		APP = 3,
		POST = 4,
	}
}
