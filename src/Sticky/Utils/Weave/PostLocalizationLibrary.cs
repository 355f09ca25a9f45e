/*
 * Asset-backed service that maps a post action string to title and description texts set in the
 * Unity inspector. Both lookups scan PostTypes in order and return the texts of the first entry
 * whose Action equals the given string, or null when none does.
 */
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Services;

namespace Sticky.Utils.Weave
{
	/// <summary>
	/// The service that keeps track of which texts each post has.
	/// </summary>
	public class PostLocalizationLibrary : ScriptableObject, IService
	{
		/// <summary>
		/// One inspector entry, with private serialized fields exposed read-only.
		/// </summary>
		[System.Serializable]
		public class Data
		{
			[SerializeField, ConstantTag(typeof(string), typeof(PostType))]
			private string postAction = null;
			[SerializeField]
			private SerializedString titleText = null;
			[SerializeField]
			private SerializedString descriptionText = null;
			
			public string Action { get { return postAction; } }
			public SerializedString TitleText { get { return titleText; } }
			public SerializedString DescriptionText { get { return descriptionText; } }
		}
		
		[SerializeField]
		private Data[] PostTypes = null;
		
		public PostLocalizationLibrary() {}
		
		public SerializedString GetPostTitle(string action)
		{
			foreach (Data postType in PostTypes)
			{
				if (postType.Action == action)
				{
					return postType.TitleText;
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Matches the same way as GetPostTitle, so with duplicate actions both texts come from the
		/// first entry.
		/// </summary>
		public SerializedString GetPostDescription(string action)
		{
			foreach (Data postType in PostTypes)
			{
				if (postType.Action == action)
				{
					return postType.DescriptionText;
				}
			}
			
			return null;
		}
	}
}
