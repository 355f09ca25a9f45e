/*
 * Dispatches a QuitEvent when Escape is pressed, which Unity also reports for the Android back
 * button, but only while this object's registered layer activator is the top layer. Both register
 * methods must run before Update, which dereferences both fields.
 */
using UnityEngine;

namespace Game
{
    using Sticky.Utils;
    using Sticky.Utils.Injection;
    using Sticky.Utils.NodeRuntime;

    public class MainMenuAndroidBackButton : MonoBehaviour, IActivatorInteractor, ICommunicant
    {
        private LayerActivator activator;
        private IEventDispatcher communicationChannel;

        protected void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && this.activator.TopLayer == this.activator)
            {
                this.communicationChannel.Invoke(new QuitEvent());
            }
        }

        public void RegisterActivator(LayerActivator activator)
        {
            this.activator = activator;
        }

        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
        {
            this.communicationChannel = communicationChannel;
        }
    }
}
