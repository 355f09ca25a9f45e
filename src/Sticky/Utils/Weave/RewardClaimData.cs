/*
 * Holds the rewards granted for an achievement, tournament or leaderboard, along with the time the
 * claim data was generated. It can be saved to and loaded from an IDataContainer, and each reward
 * saves itself into a container of its own. WasFullyClaimed reports whether any reward is still
 * unclaimed. AddReward grows the reward array by replacing it with a copy.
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
	public class RewardClaimData
	{
		[SerializeField]
		private string achievementID;
		[SerializeField]
		private string tournamentID;
		[SerializeField]
		private string leaderboardID;
		[SerializeField]
		private RewardWeaveItem[] rewards;

		/// <summary>
		/// Not marked SerializeField, so Unity serialization leaves it out. Only Save and the
		/// container constructor carry it.
		/// </summary>
		private DateTime timeGenerated;

		public RewardClaimData( RewardWeaveItem[] rewards, string achievementID, string tournamentID, string leaderboardID, DateTime timeGenerated )
		{
			this.achievementID = achievementID;
			this.tournamentID = tournamentID;
			this.leaderboardID = leaderboardID;
			this.rewards = rewards;
			this.timeGenerated = timeGenerated;
		}

		public RewardClaimData( IDataContainer dataContainer )
		{
			achievementID = dataContainer.GetString( "achievementID" );
			tournamentID = dataContainer.GetString( "tournamentID" );
			leaderboardID = dataContainer.GetString( "leaderboardID" );

			DateTime timeGenerated;
			// A missing or unparseable string gives DateTime.MinValue. Save writes the value with
			// the current culture's ToString, so reading it back depends on TryParse accepting
			// that same format.
			this.timeGenerated = DateTime.TryParse( dataContainer.GetString( "timeGenerated" ), out timeGenerated ) ? timeGenerated : DateTime.MinValue;

			// A missing "rewards" key gives an empty array, and the loaded claim then has zero
			// rewards.
			var weaveRewardContainers = dataContainer.GetDataContainerArray( "rewards", new DataContainer[0], false );
			var weaveRewards = new List<RewardWeaveItem>();

			foreach ( var weaveRewardContainer in weaveRewardContainers )
			{
				// A missing id or quantity reads back as -1.
				var id = weaveRewardContainer.GetInt( "id", -1 );
				var appID = weaveRewardContainer.GetString( "appId" );
				var wasClaimed = weaveRewardContainer.GetBool( "wasClaimed" );
				var weaveItemType = weaveRewardContainer.GetString( "itemType" );
				var weaveItemQuantity = weaveRewardContainer.GetInt( "quantity", -1 );
				weaveRewards.Add( new RewardWeaveItem(
					id,
					appID,
					wasClaimed,
					new WeaveItem( weaveItemType, weaveItemQuantity ) ) );
			}

			rewards = weaveRewards.ToArray();
		}

		public string AchievementID
		{
			get { return achievementID; }
		}

		public string TournamentID
		{
			get { return tournamentID; }
		}

		public string LeaderboardID
		{
			get { return leaderboardID; }
		}

		public RewardWeaveItem[] Rewards
		{
			get { return rewards; }
		}

		/// <summary>
		/// True when there are no rewards at all. For example, with three rewards where only the
		/// second is unclaimed, the loop returns false when it reaches index 1.
		/// </summary>
		public bool WasFullyClaimed
		{
			get
			{
				if ( rewards == null || rewards.Length == 0 )
				{
					//If we don't have any rewards left, then we always want to return true
					return true;
				}

				for ( var index = 0; index < rewards.Length; index++ )
				{
					var reward = rewards[index];

					if ( !reward.WasClaimed )
					{
						return false;
					}
				}

				return true;
			}
		}

		public DateTime TimeGenerated
		{
			get { return timeGenerated; }
		}

		public void AddReward( RewardWeaveItem rewardWeaveItem )
		{
			// A null reward array counts as empty. The reward is appended to a copy and the copy
			// replaces the array, so a two-item array becomes a new three-item array.
			var rewardClaimDataList = new List<RewardWeaveItem>( rewards ?? new RewardWeaveItem[0] );
			rewardClaimDataList.Add( rewardWeaveItem );
			rewards = rewardClaimDataList.ToArray();
		}

		public void Save( IDataContainer dataContainer )
		{
			dataContainer.Set( "achievementID", achievementID );
			dataContainer.Set( "tournamentID", tournamentID );
			dataContainer.Set( "leaderboardID", leaderboardID );
			dataContainer.Set( "timeGenerated", timeGenerated.ToString() );

			var dataContainers = new List<DataContainer>();

			// With null rewards, Save still writes an empty array under "rewards".
			if ( rewards != null )
			{

				for ( var index = 0; index < rewards.Length; index++ )
				{
					var rewardData = rewards[index];

					var rewardDataContainer = new DataContainer();

					rewardData.Save( rewardDataContainer );

					dataContainers.Add( rewardDataContainer );
				}
			}

			dataContainer.Set( "rewards", dataContainers.ToArray() );
		}

		/// <summary>
		/// Prints the IDs and the time only. The rewards are not listed.
		/// </summary>
		public override string ToString()
		{
			var stringBuilder = new StringBuilder();
			stringBuilder.AppendLine( base.ToString() );
			stringBuilder.AppendLine( "achievementID: " + achievementID );
			stringBuilder.AppendLine( "tournamentID: " + tournamentID );
			stringBuilder.AppendLine( "leaderboardID: " + leaderboardID );
			stringBuilder.AppendLine( "timeGenerated: " + timeGenerated );
			return stringBuilder.ToString();
		}
	}
}
