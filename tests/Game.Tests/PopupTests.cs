/*
 * Shows an error dialog over a startup flow layer through the error popup service. It checks that
 * the dialog becomes the top layer and shows the text for its error code. Its ok button then
 * closes it, passes the closing layer and an unresolved result to the callback, and leaves the
 * startup layer on top again.
 */
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Flow;
using Sticky.Utils.NodeRuntime;
using Sticky.Utils.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class PopupTests : EngineTest
    {
        [Fact]
        public void AnErrorDialogShowsItsMessageAndClosesOnItsButton()
        {
            var stack = new GameObject("FlowLayerStack").AddComponent<FlowLayerStack>();
            // The startup flow is pushed first so that a layer sits beneath the popup; the last
            // asserts check that closing the popup returns to exactly this layer.
            LayerActivator beneath = stack.Activator.PushStateMachine(Resources.Load<Sticky.Utils.NodeCore.StateMachineData>("Flow/Startup"), true, true, true);
            bool? resolved = null;
            LayerActivator closed = null;

            LayerActivator popup = GlobalServiceLocator.Instance.Get<ErrorPopupService>()
                .ShowErrorDialog(new Error(Errors.NO_AD_AVAILABLE, string.Empty), (errorResolved, layer) => { resolved = errorResolved; closed = layer; }, "ANY");
            // One frame lets the stack apply the push before the asserts read the top layer and
            // the message text.
            PlayerLoop.RunFrame();

            Assert.Same(popup, stack.Activator.TopLayer);
            Assert.Equal("No ad is available right now. Please try again later.", GameObject.Find("message").GetComponent<Text>().text);

            HostPointer.Click(GameObject.Find("okButton"));
            PlayerLoop.RunFrame();

            Assert.Same(popup, closed);
            Assert.False(resolved);
            Assert.Same(beneath, stack.Activator.TopLayer);
            Assert.Null(GameObject.Find("message"));
        }
    }
}
