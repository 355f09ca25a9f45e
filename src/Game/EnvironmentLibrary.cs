/*
 * Keeps environment prefabs as serialized resource paths and loads each prefab only when its
 * property is read. Nothing is cached, so every read of a property calls Load on its stored path
 * again.
 */
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Services;

namespace Game
{
	public class EnvironmentLibrary : ScriptableObject, IService
	{
		/// <summary>
		/// The attribute marks this string as a path to a GameObject resource, not a direct object
		/// reference, which is why the getter below has to load it.
		/// </summary>
		[SerializeField, WeakResource(typeof(GameObject))]
		private string bannerPrefab;
		public GameObject HighestPlatformBannerPrefab { get { return bannerPrefab.Load<GameObject>(); } }
		[SerializeField, WeakResource(typeof(GameObject))]
		private string bannerFriendsPrefab;
		public GameObject HighestPlatformBannerFriendsPrefab { get { return bannerFriendsPrefab.Load<GameObject>(); } }
		[SerializeField, WeakResource(typeof(GameObject))]
		private string tombstonePrefab;
		public GameObject TombstonePrefab { get { return tombstonePrefab.Load<GameObject>(); } }
		[SerializeField, WeakResource(typeof(GameObject))]
		private string finishLinePrefab;
		public GameObject FinishLinePrefab { get { return finishLinePrefab.Load<GameObject>(); } }

		[SerializeField, WeakResource(typeof(GameObject))]
		private string platformEdge;
		public GameObject PlatformEdge { get { return platformEdge.Load<GameObject>(); } }
	}
}
