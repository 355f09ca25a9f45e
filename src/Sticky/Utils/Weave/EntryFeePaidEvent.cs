/*
 * Event carrying the result of an entry-fee payment for a leaderboard: which item was charged, how
 * many, and whether the fee had already been paid.
 */
namespace Sticky.Utils.Weave
{
    public class EntryFeePaidEvent : IEvent
    {
        public readonly string     LeaderboardID;
        public readonly string     ItemType;
        public readonly int        Quantity;
        public readonly bool       WasAlreadyPaid;
        
        public EntryFeePaidEvent( string leaderboardID, string itemType, int quantity, bool wasAlreadyPaid )
        {
            this.LeaderboardID      = leaderboardID;
            this.ItemType           = itemType;
            this.Quantity           = quantity;
            this.WasAlreadyPaid     = wasAlreadyPaid;
        }
    }
}
