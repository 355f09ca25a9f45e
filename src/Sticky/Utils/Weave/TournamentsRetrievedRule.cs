/*
 * Startup rule that gets tournaments fetched once. On activation it returns early if
 * TournamentService already has them; otherwise it logs in first when needed and then requests
 * them. The rule counts as valid when tournaments are retrieved or when a retrieval attempt
 * failed, so a failure does not hold the rule open.
 */
using Sticky.Utils.NodeCore;
using Sticky.Utils.Services;
using Sticky.Utils.Users;
using UnityEngine;
using Sticky.Utils.ErrorHandling;

namespace Sticky.Utils.Weave
{
	[FilterAttribute(new[]{(int)Layer.LayerType.STARTUP})]
	public class TournamentsRetrievedRule : Rule
	{
		private TournamentService tournamentService;
		private bool attemptedAndFailed = false;

		public override bool Valid
		{
			get { return tournamentService.HasRetrievedTournaments || attemptedAndFailed; }
		}

		public override string DisplayName
		{
			get
			{
				return "Retrieve Tournaments";
			}
		}

		public override void OnActivate()
		{
			base.OnActivate();

			var weaveLoginService = GlobalServiceLocator.Instance.Get<WeaveLoginService>();
			tournamentService = GlobalServiceLocator.Instance.Get<TournamentService>();

			if(tournamentService.HasRetrievedTournaments)
			{
				return;
			}

			if(!weaveLoginService.IsLoggedIn)
			{
				// The login outcome is ignored: retrieval is attempted even if auto-login failed,
				// and a failed retrieval then sets attemptedAndFailed.
				weaveLoginService.AutoLogin(delegate(bool success, bool wasSilentLogin, RequestError error, IAuthenticationData authenticationData)
				                            {
					RetrieveTournaments();
				});
			}
			else
			{
				RetrieveTournaments();
			}
		}

		private void RetrieveTournaments()
		{
			tournamentService.RetrieveTournaments(delegate(bool success, RequestError error) {

				if(!success)
				{
					attemptedAndFailed = true;
				}
			});
		}

	}
}
