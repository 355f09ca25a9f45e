/*
 * Records where an item gain came from and can be written to and read back from a DataContainer
 * under fixed string keys. Save writes the keys that the DataContainer constructor reads. The
 * three optional IDs are written only when they are not null, so a reloaded copy gets its null
 * fallback for them.
 */
using Sticky.Utils.Data;

namespace Sticky.Utils.Weave
{
	public class ItemGainData
	{
		public readonly string GainSource;
		public readonly bool IsFromDuplicate;
		public readonly string TournamentID;
		public readonly string AchievementID;
		public readonly string IAPSKU;

		public ItemGainData( string gainSource, bool isFromDuplicate = false, string tournamentID = null, string achievementID = null, string iAPSKU = null )
		{
			GainSource = gainSource;
			IsFromDuplicate = isFromDuplicate;
			TournamentID = tournamentID;
			AchievementID = achievementID;
			IAPSKU = iAPSKU;
		}

		public ItemGainData( DataContainer sourceContainer )
		{
			// A missing GainSource reads back as an empty string, whereas a missing optional ID
			// reads back as null.
			GainSource = sourceContainer.GetString( "GainSource", string.Empty );
			IsFromDuplicate = sourceContainer.GetBool( "IsFromDuplicate", false );
			TournamentID = sourceContainer.GetString( "TournamentID", null );
			AchievementID = sourceContainer.GetString( "AchievementID", null );
			IAPSKU = sourceContainer.GetString( "IAPSKU", null );
		}

		public void Save( DataContainer targetContainer )
		{
			targetContainer.Set( "GainSource", GainSource );
			targetContainer.Set( "IsFromDuplicate", IsFromDuplicate );

			// Null IDs get no key, so the loading constructor falls back to its null default and
			// null survives the round trip.
			if ( TournamentID != null )
			{
				targetContainer.Set( "TournamentID", TournamentID );
			}

			if ( AchievementID != null )
			{
				targetContainer.Set( "AchievementID", AchievementID );
			}

			if ( IAPSKU != null )
			{
				targetContainer.Set( "IAPSKU", IAPSKU );
			}
		}
	}
}
