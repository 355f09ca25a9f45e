using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.NodeCore;
using Sticky.Utils.NodeRuntime;
using Sticky.Utils.Weave;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class RewardTests : EngineTest
    {
        [Fact]
        public void TheRewardPopupPutsItsItemIntoTheInventoryAndClosesOnNext()
        {
            var stack = new GameObject("FlowLayerStack").AddComponent<FlowLayerStack>();
            LayerActivator beneath = stack.Activator.PushStateMachine(Resources.Load<StateMachineData>("Flow/Startup"), true, true, true);
            bool closed = false;

            Get<RewardPopupService>().ShowRewardDialog(() => closed = true, new ItemGainData("COUPON"), new WeaveItem("coin", 100));
            PlayerLoop.RunFrame();

            Assert.Equal(100, Get<InventoryService>().GetItemQuantity("coin"));
            Assert.Equal("100", GameObject.Find("coinQuantity").GetComponent<Text>().text);
            HostPointer.Click(GameObject.Find("nextButton"));
            PlayerLoop.RunFrame();
            Assert.True(closed);
            Assert.Same(beneath, stack.Activator.TopLayer);
        }
    }
}
