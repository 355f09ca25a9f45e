using Sticky.Utils.Services;
using Sticky.Utils.Weave;

namespace Game
{
	/// <summary>
	/// Tells whether a tournament slot is about to unlock: the player has the kisses its level
	/// takes but has not yet levelled up to it.
	/// </summary>
	public class TournamentSlotUnlockService : IService
	{
		private readonly TournamentService tournamentService;
		private readonly TournamentHelper tournamentHelper;

		public TournamentSlotUnlockService(TournamentService tournamentService, TournamentHelper tournamentHelper)
		{
			this.tournamentService = tournamentService;
			this.tournamentHelper = tournamentHelper;
		}

		public bool HasTournamentSlotsToUnlock
		{
			get
			{
				foreach (Tournament tournament in tournamentService.Tournaments)
				{
					if (!tournamentHelper.CheckIsSlotUnlocked(tournament) && tournamentHelper.GetRemainingKissesRequiredToUnlockTourneySlot(tournament) <= 0)
					{
						return true;
					}
				}
				return false;
			}
		}
	}
}
