/*
 * Holds, read-only, the source an item drain came from, plus a tournament ID that defaults to an
 * empty string.
 */
namespace Sticky.Utils.Weave
{
	public class ItemDrainData
	{
		public readonly string DrainSource;
		public readonly string TournamentID;

		public ItemDrainData( string drainSource, string tournamentID = "" )
		{
			DrainSource = drainSource;
			TournamentID = tournamentID;
		}
	}
}
