using UnityEngine;
using Sticky.Utils.Services;

namespace Sticky.Utils.Weave
{
	/// <summary>
	/// The service that keeps track of which prefabs belongs to each post.
	/// </summary>
	[CreateAssetMenu(menuName = "WEAVE/Posts")]
	public class PostPrefabLibrary : ScriptableObject, IService
	{
		/// <summary>
		/// One prefab shared by every action listed in the entry.
		/// </summary>
		[System.Serializable]
		public class Data
		{
			[SerializeField, ConstantTag(typeof(string), typeof(PostType))]
			private string[] postActions = null;
			[SerializeField]
			private GameObject postPrefab = null;
			
			public string[] Actions { get { return postActions; } }
			public GameObject PostPrefab { get { return postPrefab; } }
		}
		
		[SerializeField]
		private Data DefaultPost = null;
		/// <summary>
		/// The GameObject that represents the post.
		/// </summary>
		[SerializeField]
		private Data[] PostTypes = null;
		
		public PostPrefabLibrary() {}


		/// <summary>
		/// The first entry listing the action wins. Any action not listed, null included, gets the
		/// DefaultPost prefab.
		/// </summary>
		public GameObject GetPostPrefab(string action)
		{
			foreach (Data postType in PostTypes)
			{
				if (postType.Actions.Contains(action))
				{
					return postType.PostPrefab;
				}
			}

			return DefaultPost.PostPrefab;
		}
	}
}
