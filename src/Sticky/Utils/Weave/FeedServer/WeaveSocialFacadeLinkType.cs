namespace Sticky.Utils.Weave.FeedServer
{
	/// <summary>
	/// The kind of a link a post's meta data carries under "linkType"; the values are those of
	/// WeaveUI.LinkType that the feed reads back.
	/// </summary>
	public enum WeaveSocialFacadeLinkType
	{
		LINK_TYPE_HYPERLINK = 1,
		LINK_TYPE_USER = 2,
		LINK_TYPE_WEAVEAPP = 3,
	}
}
