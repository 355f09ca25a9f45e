/*
 * Plays a spawn sound and a show animation on the HUD whenever the boost spawn service signals
 * that a boost is about to spawn. During boost-pickup onboarding it switches the animator to
 * scaled time and lifts the UI camera to depth 99. When onboarding ends it restores unscaled time
 * and the saved depth.
 */
using System;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace Game
{
	public class HUDBoostSpawnUI : MonoBehaviour
	{
		[SerializeField]
		Animator boostSpawnAnimator;
		[SerializeField]
		Camera uiCamera;
		
		GlobalEvents globalEvents;
		BoostSpawnService boostSpawnService;
		
		int showHash = Animator.StringToHash("show");

		bool isShowed;
		
		float previousDepth;
		
		#region MonoBehaviour
		protected void Awake()
		{

			boostSpawnService = GlobalServiceLocator.Instance.Get<BoostSpawnService>();
			// Removing each handler before adding it keeps a single subscription if Awake runs
			// again against the same services.
			boostSpawnService.BoostPreSpawnedEvent -= OnBoostPreSpawnedEvent;
			boostSpawnService.BoostPreSpawnedEvent += OnBoostPreSpawnedEvent;

			globalEvents = GlobalServiceLocator.Instance.Get<GlobalEvents>();
			globalEvents.Unsubscribe<OnboardingBoostPickupStartedEvent>(OnOnboardingBoostPickupStartedEvent);
			globalEvents.Unsubscribe<OnboardingBoostPickupEndedEvent>(OnOnboardingBoostPickupEndedEvent);
			globalEvents.Subscribe<OnboardingBoostPickupStartedEvent>(OnOnboardingBoostPickupStartedEvent);
			globalEvents.Subscribe<OnboardingBoostPickupEndedEvent>(OnOnboardingBoostPickupEndedEvent);
		}
		
		protected void OnDestroy()
		{
			// Unsubscribes so the services no longer call handlers on a destroyed object.
			boostSpawnService.BoostPreSpawnedEvent -= OnBoostPreSpawnedEvent;
			globalEvents.Unsubscribe<OnboardingBoostPickupStartedEvent>(OnOnboardingBoostPickupStartedEvent);
			globalEvents.Unsubscribe<OnboardingBoostPickupEndedEvent>(OnOnboardingBoostPickupEndedEvent);
		}
		#endregion
		
		#region Event Handlers
		void OnBoostPreSpawnedEvent(BoostType boostType)
		{
			globalEvents.Invoke(new UIAudioEvent("PICKUP_SPAWN"));
			boostSpawnAnimator.SetTrigger(showHash);
		}

		void OnOnboardingBoostPickupStartedEvent (OnboardingBoostPickupStartedEvent onboardingBoostPickupStartedEvent)
		{
			// Normal update mode makes the animator follow Time.timeScale.
			boostSpawnAnimator.updateMode = AnimatorUpdateMode.Normal;
			
			// Saved for the end handler; it stays 0 until a start event arrives, so an end event
			// without a start sets the depth to 0.
			previousDepth = uiCamera.depth;
			uiCamera.depth = 99f;
		}

		void OnOnboardingBoostPickupEndedEvent (OnboardingBoostPickupEndedEvent OnboardingBoostPickupEndedEvent)
		{
			boostSpawnAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;
			uiCamera.depth = previousDepth;
		}
		#endregion

	}
}
