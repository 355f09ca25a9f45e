/*
 * Holds a set of item-type and quantity pairs for one app ID, with saving to and loading from an
 * IDataContainer. The container constructor reads the "items", "itemType", "quantity" and "appID"
 * keys that Save writes, so the two stay paired. The fields are protected and Save is virtual, so
 * subclasses can extend what gets stored.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Sticky.Utils.Data;
using Sticky.Utils.ErrorHandling;
using UnityEngine;

namespace Sticky.Utils.Weave
{
	[Serializable]
	public class RewardData
	{
		[SerializeField]
		protected WeaveItem[] items;
		[SerializeField]
		protected string appID;

		public RewardData( WeaveItem[] items, string appID )
		{
			this.items = items;
			this.appID = appID;
		}

		public RewardData( IDataContainer dataContainer )
		{
			var weaveItemDataContainers = dataContainer.GetDataContainerArray( "items", null, true );
			var weaveItems = new List<WeaveItem>();

			foreach ( var weaveItemDataContainer in weaveItemDataContainers )
			{
				weaveItems.Add( new WeaveItem(
					weaveItemDataContainer.GetString( "itemType" ),
					weaveItemDataContainer.GetInt( "quantity", 0 ) ) );
			}

			items = weaveItems.ToArray();

			appID = dataContainer.GetString( "appID" );
		}

		public WeaveItem[] Items
		{
			get { return items; }
		}

		public string AppID
		{
			get { return appID; }
		}

		public virtual void Save( IDataContainer dataContainer )
		{
			// Sized from items.Length, so items must be non-null before Save is called.
			var weaveItemDataContainers = new DataContainer[items.Length];

			for ( var index = 0; index < items.Length; index++ )
			{
				var weaveItem = items[index];

				var weaveItemDataContainer = new DataContainer();

				weaveItemDataContainer.Set( "itemType", weaveItem.ItemType );
				weaveItemDataContainer.Set( "quantity", weaveItem.Quantity );

				weaveItemDataContainers[index] = weaveItemDataContainer;
			}

			dataContainer.Set( "items", weaveItemDataContainers );

			dataContainer.Set( "appID", appID );
		}

		public override string ToString()
		{
			var stringBuilder = new StringBuilder();
			stringBuilder.AppendLine( "[RewardData]" );
			foreach ( var weaveItem in items )
			{
				stringBuilder.AppendLine( weaveItem.Quantity + " x " + weaveItem.ItemType );
			}

			stringBuilder.AppendLine( "appID: " + appID );

			return stringBuilder.ToString();
		}
	}
}
