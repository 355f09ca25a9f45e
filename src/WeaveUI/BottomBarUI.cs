/*
 * Bottom navigation bar with three toggles that share one ToggleGroup. Turning a tab on records
 * its index in a static field and sends that tab's event on the communication channel. Awake
 * restores the remembered tab and shows the close button only when the "canExitWeaveSocialFlow"
 * rule allows it.
 */
using Sticky.Utils;
using Sticky.Utils.Injection;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using UnityEngine;
using UnityEngine.UI;
using WeaveUI;

namespace WeaveUI
{
    public class BottomBarUI : MonoBehaviour, ICommunicant
    {
        /// <summary>
        /// Static, so the selected tab (0, 1 or 2) survives when the bar is destroyed and created
        /// again, and Awake can restore it.
        /// </summary>
        public static int CurrentTab;

        [SerializeField] private ToggleGroup toggleGroup;
        [SerializeField] private UIElement tab1Element;
        [SerializeField] private UIElement tab2Element;
        [SerializeField] private UIElement tab3Element;
        [SerializeField] private GameObject closeObject;

        private StickyToggle tab1Toggle { get { return tab1Element.Get<StickyToggle>(); } }
        private StickyToggle tab2Toggle { get { return tab2Element.Get<StickyToggle>(); } }
        private StickyToggle tab3Toggle { get { return tab3Element.Get<StickyToggle>(); } }
        private IEventDispatcher communicationChannel;

        private WeaveUserService weaveUserService;
        private RuleService ruleService;

        private bool CanExitWeaveSocialFlow { get { return ruleService.GetBoolRule("canExitWeaveSocialFlow", false).Value; } }

        protected void Awake()
        {
            weaveUserService = GlobalServiceLocator.Instance.Get<WeaveUserService>();
            ruleService = GlobalServiceLocator.Instance.Get<RuleService>();

            // The group is assigned before SetCorrectTabActive turns a toggle on, so that toggle
            // turns the others off. Listeners are only added in Start, after Awake, so restoring
            // the tab sends no GoTo event.
            SetToggleGroupForTabs();
            SetCorrectTabActive();
            SetCloseButtonActive();
        }

        protected void OnEnable()
        {
            // Assigns the group again on every enable, not only in Awake.
            SetToggleGroupForTabs();
        }

        protected void Start()
        {
            tab1Toggle.onValueChanged.AddListener(OnTab1ToggleChanged);
            tab2Toggle.onValueChanged.AddListener(OnTab2ToggleChanged);
            tab3Toggle.onValueChanged.AddListener(OnTab3ToggleChanged);
        }

        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
        {
            this.communicationChannel = communicationChannel;
        }
        
        private void SetToggleGroupForTabs()
        {
            tab1Toggle.group = toggleGroup;
            tab2Toggle.group = toggleGroup;
            tab3Toggle.group = toggleGroup;
        }

        private void OnTab1ToggleChanged(bool toggledOn)
        {
            // Only the toggle being turned on acts; the group also reports false for the tab it
            // turns off, and that call is ignored.
            if (toggledOn)
            {
                CurrentTab = 0;
                communicationChannel.Invoke<GoToTab1Event>(new GoToTab1Event());
            }
        }

        private void OnTab2ToggleChanged(bool toggledOn)
        {
            if (toggledOn)
            {
                CurrentTab = 1;
               communicationChannel.Invoke<GoToTab2Event>(new GoToTab2Event());
            }
        }

        private void OnTab3ToggleChanged(bool toggledOn)
        {
            if (toggledOn)
            {
                CurrentTab = 2;
               // Sets the profile page to the cached current user before announcing tab 3, so that
               // page opens on the player's own profile.
               ProfilePageUI.ProfilePageUser = weaveUserService.GetCachedCurrentUser();
               communicationChannel.Invoke<GoToTab3Event>(new GoToTab3Event());
            }
        }

        private void SetCorrectTabActive()
        {
            // Example: CurrentTab 2 turns tab3 on. Any value other than 1 or 2, including the
            // default 0, turns tab1 on.
            switch (CurrentTab)
            {
                case 1:
                    tab2Toggle.isOn = true;
                    break;
                case 2:
                    tab3Toggle.isOn = true;
                    break;
                default:
                    tab1Toggle.isOn = true;
                    break;
            }
        }

        private void SetCloseButtonActive()
        {
            // The close object is shown only while the rule reads true.
            closeObject.SetActive(CanExitWeaveSocialFlow);
        }
    }
}
