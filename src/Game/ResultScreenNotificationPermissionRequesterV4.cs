/*
 * Handles the result screen's back, continue, restart and gacha buttons, each of which picks a
 * flow event to close the screen with. Before that event is sent, the screen may push a
 * notification-permission popup layer. In that case the event is held and sent only when the popup
 * layer deactivates, after tournament-ended notifications are scheduled if permission was granted.
 * The layer activator and communication channel arrive through the two interface methods, and
 * Update uses the activator to show the petals effect only while this layer is on top.
 */
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Injection;
using Sticky.Utils.NodeCore;
using Sticky.Utils.NodeRuntime;
using Sticky.Utils.Services;
using Sticky.Utils.Notifications;
using UnityEngine;
using UnityEngine.Events;

namespace Game
{
    public class ResultScreenNotificationPermissionRequesterV4 : MonoBehaviour, IActivatorInteractor, ICommunicant
    {
        private LayerActivator activator;
        private IEventDispatcher communicationChannel;
        /// <summary>
        /// Holds the flow event chosen by the most recent button press, so that OnLayerDeactivated
        /// can send it after the popup closes. Each press overwrites it.
        /// </summary>
        private FlowEvent closeFlowEvent;

        private LocalNotificationService localNotificationService;
        private NotificationScheduler localNotificationScheduler;
        private CurrentObjectiveService currentObjectiveService;
        private OnboardingService onboardingService;

        #region Unity Inspector Fields
        [SerializeField]
        private GameObject rosePetalsFX;

        [SerializeField]
        private UIElement backButtonElement;

        [SerializeField]
        private UIElement continueButtonElement;

        [SerializeField]
        private UIElement restartButtonElement;

        [SerializeField]
        private UIElement gachaElement;

        [SerializeField]
        [WeakResource(typeof(StateMachineData))]
        private string popupLayer;
        #endregion

        private StickyButton backButton { get { return backButtonElement.Get<StickyButton>(); } }
        private StickyButton continueButton { get { return continueButtonElement.Get<StickyButton>(); } }
        private StickyButton restartButton { get { return restartButtonElement.Get<StickyButton>(); } }
        private StickyButton gachaButton { get { return gachaElement.Get<StickyButton>(); } }

        /// <summary>
        /// Services are fetched before the button listeners are added, so no click can reach a
        /// handler before they are set.
        /// </summary>
        protected void Start()
        {
            currentObjectiveService = GlobalServiceLocator.Instance.Get<CurrentObjectiveService>();
            localNotificationService = GlobalServiceLocator.Instance.Get<LocalNotificationService>();
            localNotificationScheduler = GlobalServiceLocator.Instance.Get<NotificationScheduler>();
            onboardingService = GlobalServiceLocator.Instance.Get<OnboardingService>();
            continueButton.onClick.AddListener(OnContinueButtonClickedEvent);
            backButton.onClick.AddListener(OnBackButtonClickedEvent);
            restartButton.onClick.AddListener(OnRestartButtonClickedEvent);
            gachaButton.onClick.AddListener(OnGachaButtonClickedEvent);
        }

        /// <summary>
        /// Toggles the petals effect each frame: off while another layer sits above this one, and
        /// on again once this layer is back on top. SetActive is called only when the state must
        /// change. Because it reads activator, RegisterActivator must run before the first Update.
        /// </summary>
        protected void Update()
        {
            if(this.activator.TopLayer != this.activator && rosePetalsFX.activeSelf)
            {
                rosePetalsFX.SetActive(false);
            }
            else if (this.activator.TopLayer == this.activator && !rosePetalsFX.activeSelf)
            {
                rosePetalsFX.SetActive(true);
            }
        }

        #region IActivatorInteractor implementation
        public void RegisterActivator(LayerActivator activator)
        {
            this.activator = activator;
        }
        #endregion

        #region ICommunicant implementation
        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
        {
            this.communicationChannel = communicationChannel;
        }
        #endregion

        /// <summary>
        /// Back and continue both close with a NextEvent. Restart and gacha differ only in the
        /// event they send.
        /// </summary>
        private void OnBackButtonClickedEvent()
        {
            closeFlowEvent = new NextEvent();
            if (!ShouldShowNotificationPermission())
            {
                communicationChannel.Invoke(closeFlowEvent);
                return;
            }

            ShowNotificationPermissionPopup();
        }

        private void OnContinueButtonClickedEvent()
        {
            closeFlowEvent = new NextEvent();
            if (!ShouldShowNotificationPermission())
            {
                communicationChannel.Invoke(closeFlowEvent);
                return;
            }

            ShowNotificationPermissionPopup();
        }

        private void OnRestartButtonClickedEvent()
        {
            closeFlowEvent = new StartGameEvent();
            if (!ShouldShowNotificationPermission())
            {
                communicationChannel.Invoke(closeFlowEvent);
                return;
            }

            ShowNotificationPermissionPopup();
        }

        private void OnGachaButtonClickedEvent()
        {
            closeFlowEvent = new GoToGachaponEvent();
            if (!ShouldShowNotificationPermission())
            {
                communicationChannel.Invoke(closeFlowEvent);
                return;
            }

            ShowNotificationPermissionPopup();
        }

        private void ShowNotificationPermissionPopup()
        {
            // The popup is pushed above this layer, so Update hides the petals while it is shown.
            // The handler is attached so the screen learns when the popup closes.
            LayerActivator NotificationLayer = activator.PushStateMachine(popupLayer.Load<StateMachineData>(), true, true, true);
            NotificationLayer.OnLayerDeactivated += OnLayerDeactivated;
        }

        private bool ShouldShowNotificationPermission()
        {
            // Asks only when all of these hold: the objective belongs to a tournament, native
            // permission was neither granted nor requested, the player has not opted out of
            // further prompts, and onboarding has finished. If any of them fails, the close event
            // is sent immediately.
            return currentObjectiveService.CurrentObjective.AssociatedTournament != null && !localNotificationService.NativePermissionGranted && !localNotificationService.NativePermissionRequested && !localNotificationService.DontAskAgain && onboardingService.GetCurrentStep() == OnboardingStep.Finish;
        }

        private void OnLayerDeactivated(LayerActivator layer, bool isChildLayer = true)
        {
            // Unsubscribes first, so a later deactivation of the same layer does not send the
            // close event again.
            layer.OnLayerDeactivated -= OnLayerDeactivated;
            
            if (localNotificationService.NativePermissionGranted)
            {
                localNotificationScheduler.ScheduleTournamentEndedNotifications();
            }

            communicationChannel.Invoke(closeFlowEvent);
        }
    }
}
