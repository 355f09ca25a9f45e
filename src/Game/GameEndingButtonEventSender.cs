/*
 * Button that reports the game as ended, with its play time and whether it quits or restarts, if a
 * game is running, and then performs the base button action.
 */
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.UI;

namespace Game
{
	public class GameEndingButtonEventSender : ButtonEventSender
	{
		[SerializeField]
		bool quitsGame;
		[SerializeField]
		bool restartsGame;
		
		#region ButtonEventSender implementation
		protected override void OnEvent()
		{					
			var gameService = GlobalServiceLocator.Instance.Get<GameService>();
			if(gameService.IsRunning)
			{
				GlobalServiceLocator.Instance.Get<GlobalEvents>().Invoke(new GameEndedEvent(gameService.TimePlayed, false, quitsGame, restartsGame));				
			}
			base.OnEvent();
		}
		#endregion
	
	}
}
