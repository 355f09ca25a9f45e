/*
 * Wires a button that destroys its own GameObject and sends a GoToIntroEvent on the registered
 * communication channel.
 */
using UnityEngine;
using UnityEngine.UI;
using Sticky.Utils;
using Sticky.Utils.Injection;
using Sticky.Utils.Weave;

namespace Game
{
    public class ShowIntroButton : MonoBehaviour, ICommunicant
    {
        [SerializeField]
        private UIElement button = null;

        private IEventDispatcher communicationChannel = null;

        private void OnClick()
        {
            GameObject.Destroy(gameObject);
            communicationChannel.Invoke(new GoToIntroEvent());
        }

        #region ICommunicant implementation

        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
        {
            this.communicationChannel = communicationChannel;

            // The click listener is only added here, so the button does nothing until
            // RegisterCommunicationChannel has been called.
            button.Get<StickyButton>().onClick.AddListener(OnClick);
        }

        #endregion
    }
}
