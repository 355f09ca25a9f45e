/*
 * Tests the flow state machine. Machines are built from JSON on a FlowLayerStack, transitions are
 * triggered by events and guarded by rules, actions are activated on state entry with their
 * dependencies injected, and layers are pushed on top and closed. One test instead runs the whole
 * program through StartTests.RunStart with a command script and matches its printed output.
 * RecordingAction's static list collects activations and is cleared before each first layer is
 * pushed.
 */
using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Injection;
using Sticky.Utils.NodeCore;
using Sticky.Utils.NodeRuntime;
using Sticky.Utils.Services;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FlowTests : EngineTest
    {
        /// <summary>An action that records its activation and what was injected into it.</summary>
        public class RecordingAction : Sticky.Utils.NodeCore.Action, ILocatorInteractor, IActivatorInteractor, ICommunicant
        {
            /// <summary>
            /// Static, so the test can read activations of instances that the runtime creates from
            /// JSON.
            /// </summary>
            public static readonly List<RecordingAction> Activated = new List<RecordingAction>();

            [SerializeField]
            public string label;
            public IServiceLocator Locator;
            public LayerActivator Activator;
            public IEventDispatcher Channel;

            public override void OnActivate()
            {
                Activated.Add(this);
            }

            public void RegisterLocator(IServiceLocator locator) { Locator = locator; }
            public void RegisterActivator(LayerActivator activator) { Activator = activator; }
            public void RegisterCommunicationChannel(IEventDispatcher communicationChannel) { Channel = communicationChannel; }
        }

        /// <summary>
        /// The type name joins the outer and nested class with "+", as .NET type names do for
        /// nested types. LABEL is replaced per state so each activation can be told apart.
        /// </summary>
        private const string Action = "{'type':'Game.Tests.FlowTests+RecordingAction','fields':{'label':'LABEL'}}";
        private const string DelayRule = "{'type':'Game.ScopedDelayRule'}";

        /// <summary>
        /// Creates a StateMachineData asset and fills its serialized fields from the JSON with
        /// JsonUtility.FromJsonOverwrite.
        /// </summary>
        private static StateMachineData Data(string json)
        {
            var data = ScriptableObject.CreateInstance<StateMachineData>();
            JsonUtility.FromJsonOverwrite(json, data);
            return data;
        }

        private static LayerActivator PushFirstLayer(string json)
        {
            RecordingAction.Activated.Clear();
            var stack = new GameObject("FlowLayerStack").AddComponent<FlowLayerStack>();
            // Returns the new layer, pushed as the stack's first layer with the same three true
            // flags the startup flow is pushed with elsewhere.
            return stack.Activator.PushStateMachine(Data(json), true, true, true);
        }

        [Fact]
        public void TheStartShowsTheFirstStateAndAFlowEventMovesIt()
        {
            // Script steps: wait, skip the intro, print the state, send GoToIntroEvent, print
            // again, send BackEvent, then quit. Carriage returns are stripped so the checks match
            // on "\n" alone.
            string output = StartTests.RunStart("wait 0.1\nclick skipButton\nstate\nevent GoToIntroEvent\nstate\nevent BackEvent\nquit\n").Replace("\r", "");

            // A state line gives the machine name and the state, followed by the shown screen
            // instance with Unity's "(Clone)" suffix.
            Assert.Contains("> state\nStartup: MainMenu\nshowing: MainMenu(Clone)\n", output);
            Assert.Contains("> event GoToIntroEvent\n[Flow] Startup: Intro\n", output);
            Assert.Contains("> state\nStartup: Intro\nshowing: Intro(Clone)\n", output);
            Assert.Contains("> event BackEvent\n[Flow] Startup: MainMenu\n", output);
        }

        [Fact]
        public void RuleGuardedTransitionsWaitForTheirRulesOnAnEventOrEveryFrame()
        {
            // A's transition needs both NextEvent and its delay rule. B's transition names no
            // event, so it is checked every frame until its rule allows it.
            LayerActivator layer = PushFirstLayer("{'states':[" +
                "{'name':'A','services':['Game.ScopedDelayService'],'transitions':[{'on':'NextEvent','to':'B','rules':[" + DelayRule + "]}]}," +
                "{'name':'B','services':['Game.ScopedDelayService'],'transitions':[{'to':'C','rules':[" + DelayRule + "]}]}," +
                "{'name':'C'}]}");
            var delay = GlobalServiceLocator.Instance.Get<ScopedDelayService>();
            delay.Add(0.5f);

            // With 0.5 s of delay pending, the first NextEvent is refused and A stays.
            layer.CommunicationChannel.Invoke(new NextEvent());
            Assert.Equal("A", layer.CurrentState.Name);
            // These 31 frames outlast the 0.5 s delay, so the later NextEvent is accepted.
            PlayerLoop.RunFrames(31);
            layer.CommunicationChannel.Invoke(new BackEvent());
            layer.CommunicationChannel.Invoke(new NextEvent());
            Assert.Equal("B", layer.CurrentState.Name);

            delay.Add(0.5f);
            // The same delay again: 29 frames fall short of 0.5 s, and two more frames pass it.
            // The event-less transition to C then fires with no event sent.
            PlayerLoop.RunFrames(29);
            Assert.Equal("B", layer.CurrentState.Name);
            PlayerLoop.RunFrames(2);
            Assert.Equal("C", layer.CurrentState.Name);
        }

        [Fact]
        public void ActionsRunOnEntryWithTheirFieldsAfterTheLocatorActivatorAndChannelAreInjected()
        {
            LayerActivator layer = PushFirstLayer("{'states':[" +
                "{'name':'A','show':['Screens/A'],'actions':[" + Action.Replace("LABEL", "a") + "],'transitions':[{'on':'NextEvent','to':'B'}]}," +
                "{'name':'B','actions':[" + Action.Replace("LABEL", "b") + "]}]}");

            // Entering A activates only A's action, with its label read from the JSON and its
            // locator, layer and channel already injected.
            RecordingAction a = Assert.Single(RecordingAction.Activated);
            Assert.Equal("a", a.label);
            Assert.Same(GlobalServiceLocator.Instance, a.Locator);
            Assert.Same(layer, a.Activator);
            Assert.Same(layer.CommunicationChannel, a.Channel);
            Assert.NotNull(GameObject.Find("A(Clone)"));

            a.Channel.Invoke(new NextEvent());
            // One frame after NextEvent, B's action has run and A's screen instance has been
            // removed.
            PlayerLoop.RunFrame();

            Assert.Equal(new[] { "a", "b" }, RecordingAction.Activated.ConvertAll(action => action.label));
            Assert.Null(GameObject.Find("A(Clone)"));
        }

        [Fact]
        public void APushedLayerLiesOnTopUntilItClosesAndGoBackReturnsToTheStateBefore()
        {
            LayerActivator layer = PushFirstLayer("{'states':[{'name':'A','transitions':[{'on':'NextEvent','to':'B'}]},{'name':'B'}]}");
            layer.CommunicationChannel.Invoke(new NextEvent());
            // Pushes a popup machine on top of the first layer. Its only transition, on
            // CloseEvent, names no target state.
            LayerActivator popup = layer.PushStateMachine(Data("{'states':[{'name':'Popup','transitions':[{'on':'CloseEvent'}]}]}"), true, true, true);
            var deactivated = new List<string>();
            // The popup reports its own deactivation with isChildLayer false. The parent reports
            // the closed popup as a child layer.
            popup.OnLayerDeactivated += (closed, isChildLayer) => deactivated.Add("popup " + isChildLayer);
            layer.OnLayerDeactivated += (closed, isChildLayer) => deactivated.Add("layer " + (closed == popup) + " " + isChildLayer);

            Assert.Same(popup, layer.TopLayer);
            popup.CommunicationChannel.Invoke(new CloseEvent());
            popup.Deactivate();

            Assert.Same(layer, layer.TopLayer);
            Assert.Equal(new[] { "popup False", "layer True True" }, deactivated);
            // GoBack returns from B to A, after which PreviousState names B.
            layer.GoBack();
            Assert.Equal("A", layer.CurrentState.Name);
            Assert.Equal("B", layer.PreviousState.Name);
        }
    }
}
