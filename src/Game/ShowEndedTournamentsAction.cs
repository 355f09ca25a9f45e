using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using Sticky.Utils.NodeCore;
using Sticky.Utils.Injection;
using Sticky.Utils.NodeRuntime;

namespace Game {
	/// <summary>
	/// Pushes a state machine for the first cached tournament reward that resolves to full data, or
	/// sends NextEvent when none resolves.
	/// </summary>
	public class ShowEndedTournamentsAction : Action, IActivatorInteractor, ICommunicant, ILocatorInteractor {
		[SerializeField, WeakResource(typeof(StateMachineData))]
		private string stateMachine = null;

		TournamentService tournamentService;
		IRewardService rewardService;
		CoroutineService coroutineService;
		TournamentEndedDataService tournamentEndedData;
		LayerActivator activator;
		LayerActivator childLayer;
		IEventDispatcher communicationChannel;

		public override void OnActivate(){
			base.OnActivate();
			
			bool attemptSuccess = false;
			// If the tournaments are retrieved and there are cached tournament rewards...
			if(tournamentService.HasRetrievedTournaments && rewardService.HasCachedTournamentRewards()) {
				// We have to attempt to find a tournament we have data for.
				foreach(RewardClaimData rewardClaimData in rewardService.GetCachedTournamentRewards()){
					// Each successful attempt overwrites the shared data service, so stopping at
					// the first success keeps that tournament's data in place for the pushed
					// layer.
					attemptSuccess = tournamentEndedData.AttemptSetRewardClaimData(rewardClaimData);
					if(attemptSuccess) { break; }
				}
			}
			// If we did successfully retrieve data for a rewardClaimObject, we push a stateMachine that will show that data.
			if(attemptSuccess){
				// The pushed layer reads its tournament from TournamentEndedDataService, so the
				// data must be set before this push.
				childLayer = activator.PushStateMachine(stateMachine.Load<StateMachineData>(), true, true, true);
				// Removing before adding keeps the handler subscribed only once if this action is
				// activated again on the same layer.
				childLayer.OnLayerDeactivated -= OnLayerDeactivated;
				childLayer.OnLayerDeactivated += OnLayerDeactivated;
			}
			// If we didn't, that means we're done with all the tournaments that have ended and are waiting for rewards.
			else{
				coroutineService.StartCoroutine(SendNextEventOnChannel());
			}
		}

		public void RegisterActivator(LayerActivator activator) {
			this.activator = activator;
		}

		public void RegisterCommunicationChannel(IEventDispatcher communicationChannel) {
			this.communicationChannel = communicationChannel;
		}

		public void RegisterLocator(IServiceLocator locator) {
			tournamentService = locator.Get<TournamentService>();
			rewardService = locator.Get<IRewardService>();
			coroutineService = locator.Get<CoroutineService>();
			tournamentEndedData = locator.Get<TournamentEndedDataService>();
		}
		
		/// <summary>
		/// Only the deactivation of this layer itself, not of a child, moves the flow on.
		/// </summary>
		private void OnLayerDeactivated(LayerActivator layer, bool isChildLayer) {
			// If we're still showing a childlayer there's nothing to do. If we're not we move on to the next part of the flow.
			if(!isChildLayer){
				coroutineService.StartCoroutine(SendNextEventOnChannel());
			}
		}

		private System.Collections.IEnumerator SendNextEventOnChannel() {
			// Wait a frame to avoid breaking due to trying to pass the event too close to when we pushed this state machine to the layer activator.
			yield return null;
			communicationChannel.Invoke(new NextEvent());
		}
	}
}
