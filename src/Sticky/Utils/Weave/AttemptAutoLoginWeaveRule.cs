/*
 * Startup rule that starts one auto-login attempt through WeaveLoginService when activated. It
 * turns valid as soon as the login callback fires, whether the login succeeded or not, so the flow
 * waits only for the attempt to finish.
 */
using Sticky.Utils.NodeCore;
using UnityEngine;
using Sticky.Utils.Services;
using Sticky.Utils.Users;
using Sticky.Utils.ErrorHandling;

namespace Sticky.Utils.Weave{

	public class AttemptAutoLoginWeaveRule : Rule{
		
		private bool valid;

		//-------------------------------------------
		// INTERFACE
		//-------------------------------------------
		
		public override bool Valid{
			get { return valid; }
		}

		//-------------------------------------------
		// INHERITANCE
		//-------------------------------------------
		
		public override void OnActivate(){
			// Reset before AutoLogin is called, so a callback that runs synchronously still leaves
			// valid true, and a reactivated rule waits for a fresh callback.
			valid = false;
			
			base.OnActivate();
			
			var loginService = GlobalServiceLocator.Instance.Get<WeaveLoginService>();
			loginService.AutoLogin(OnLoginCallback);
		}
		
		//-------------------------------------------
		// EVENT HANDLERS
		//-------------------------------------------
		
		private void OnLoginCallback(bool success, bool wasSilentLogin, RequestError error, IAuthenticationData authenticationData)
		{
			valid = true;
		}
	}
}
