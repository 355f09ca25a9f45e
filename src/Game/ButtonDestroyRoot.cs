/*
 * Turns a click into a flow event. Either a Unity Button or a StickyButton on a UIElement calls
 * OnEvent, which builds an instance of the type named in eventOnClose and sends it on the channel
 * registered by the flow.
 */
using System;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Injection;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class ButtonDestroyRoot : MonoBehaviour, ICommunicant
    {
        [SerializeField]
        private UIElement buttonElement;

        [SerializeField]
        private Button button;

        [SerializeField, TypeDropdown(typeof(FlowEvent))]
        private string eventOnClose;

        private IEventDispatcher communicationChannel;

        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
        {
            this.communicationChannel = communicationChannel;
        }

        private void Awake()
        {
            if (button != null)
            {
                button.onClick.AddListener(() => OnEvent());
            }

            if(buttonElement != null)
            {
                buttonElement.Get<StickyButton>().SubscribeToSubmit(OnEvent);
            }
        }

        protected virtual void OnEvent()
        {
            // Nothing is sent until a channel is registered, or when the type name is empty or
            // "<NULL>". The named type is created with no constructor arguments.
            if (communicationChannel != null && !string.IsNullOrEmpty(eventOnClose) && eventOnClose != "<NULL>")
            {
                communicationChannel.Invoke(Reflect.Instantiate(Type.GetType(eventOnClose), new object[0]));
            }
        }
    }
}
