using System.Collections.Generic;
using Sticky.Utils.Events;
using Sticky.Utils.Flow;
using Sticky.Utils.Injection;
using Sticky.Utils.NodeCore;
using Sticky.Utils.Services;
using UnityEngine;

namespace Sticky.Utils.NodeRuntime
{
	/// <summary>
	/// A layer of the flow, running a StateMachineData. While a state is current, the layer shows its prefabs, runs
	/// its scoped services and checks its transitions; the state's services, actions, rules and the components of
	/// what it shows are injected with the locator, this layer, the layer's communication channel, the injector
	/// and the per-frame calls. A FlowEvent invoked on the channel takes the state's transition for it (a BackEvent
	/// with none goes back). A layer pushed on this one (a popup) lies above it until it is deactivated.
	/// </summary>
	public class LayerActivator
	{
		private readonly Transform root;
		private readonly LayerActivator parent;
		private readonly EventDispatcher communicationChannel;
		private readonly InterfaceInjectorHandle injector;
		private readonly List<GameObject> shown = new List<GameObject>();
		private readonly List<IScopedService> services = new List<IScopedService>();
		private readonly bool disableInteractionBelow;
		private readonly bool keepBelowShown;
		private readonly bool keepBelowUpdating;
		private LayerActivator child;
		private bool active;

		/// <summary>
		/// Raised with this layer when it is deactivated, and with a layer pushed on it (isChildLayer) when that one is.
		/// </summary>
		public event System.Action<LayerActivator, bool> OnLayerDeactivated;

		/// <summary>
		/// The base layer of a scene: it runs no state machine; the layers pushed on it show under root.
		/// </summary>
		public LayerActivator(Transform root)
		{
			this.root = root;
			communicationChannel = new EventDispatcher("Flow");
			communicationChannel.SubscribeToAll(OnEvent);
			injector = new InterfaceInjectorHandle(
				new InjectorModule<ILocatorInteractor>(o => o.RegisterLocator(GlobalServiceLocator.Instance)),
				new InjectorModule<ICommunicant>(o => o.RegisterCommunicationChannel(communicationChannel)),
				new InjectorModule<IInjectorInteractor>(o => o.RegisterInjector(injector)),
				new InjectorModule<IActivatorInteractor>(o => o.RegisterActivator(this)),
				new InjectorModule<IInteractive>(o => { if (child == null || !child.disableInteractionBelow) o.EnableInteraction(); }),
				new InjectorModule<IUpdatable>(),
				new InjectorModule<IFixedUpdatable>(),
				new InjectorModule<ILateUpdatable>(),
				new InjectorModule<IOnGUI>());
		}

		private LayerActivator(LayerActivator parent, StateMachineData data, bool disableInteractionBelow, bool keepBelowShown, bool keepBelowUpdating) : this(parent.root)
		{
			this.parent = parent;
			this.disableInteractionBelow = disableInteractionBelow;
			this.keepBelowShown = keepBelowShown;
			this.keepBelowUpdating = keepBelowUpdating;
			StateMachine = new StateMachine(data);
			active = true;
		}

		public StateMachine StateMachine { get; private set; }

		public IEventDispatcher CommunicationChannel
		{
			get { return communicationChannel; }
		}

		public StateNode CurrentState
		{
			get { return StateMachine == null ? null : StateMachine.CurrentState; }
		}

		public StateNode PreviousState
		{
			get { return StateMachine == null ? null : StateMachine.PreviousState; }
		}

		/// <summary>
		/// The layer on top of the stack that this layer is in.
		/// </summary>
		public LayerActivator TopLayer
		{
			get { return child == null ? this : child.TopLayer; }
		}

		/// <summary>
		/// This layer and those pushed above it, bottom first.
		/// </summary>
		public IEnumerable<LayerActivator> Layers
		{
			get
			{
				for (LayerActivator layer = this; layer != null; layer = layer.child)
				{
					yield return layer;
				}
			}
		}

		/// <summary>
		/// Whether the per-frame calls and the transitions that wait for no event run: while it is active, and a layer
		/// pushed on it did not stop them.
		/// </summary>
		private bool Updating
		{
			get { return active && (child == null || child.keepBelowUpdating); }
		}

		/// <summary>
		/// Pushes a layer running the data on top of the stack and returns it. While it lies there, the layer below
		/// it has its IInteractive objects disabled (disableInteractionBelow), keeps what it shows shown
		/// (keepBelowShown) and keeps its per-frame calls and transitions that wait for no event (keepBelowUpdating).
		/// </summary>
		public LayerActivator PushStateMachine(StateMachineData stateMachineData, bool disableInteractionBelow, bool keepBelowShown, bool keepBelowUpdating)
		{
			LayerActivator below = TopLayer;
			var layer = new LayerActivator(below, stateMachineData, disableInteractionBelow, keepBelowShown, keepBelowUpdating);
			below.child = layer;
			if (disableInteractionBelow)
			{
				below.injector.ForEach<IInteractive>(o => o.DisableInteraction());
			}
			if (!keepBelowShown)
			{
				below.shown.ForEach(o => o.SetActive(false));
			}
			layer.MoveTo(stateMachineData.StartState, false);
			return layer;
		}

		/// <summary>
		/// Returns to the state this layer was in before the current one; does nothing when there is none.
		/// </summary>
		public void GoBack()
		{
			StateNode state = StateMachine.PopHistory();
			if (state != null)
			{
				MoveTo(state, false);
			}
		}

		/// <summary>
		/// Ends this layer and those above it; the layer below is restored. Nothing happens if it has ended already.
		/// </summary>
		public void Deactivate()
		{
			if (!active)
			{
				return;
			}
			if (child != null)
			{
				child.Deactivate();
			}
			active = false;
			Leave(StateMachine.Rules, new List<string>());
			communicationChannel.Dispose();
			parent.child = null;
			if (disableInteractionBelow)
			{
				parent.injector.ForEach<IInteractive>(o => o.EnableInteraction());
			}
			if (!keepBelowShown)
			{
				parent.shown.ForEach(o => o.SetActive(true));
			}
			if (OnLayerDeactivated != null)
			{
				OnLayerDeactivated(this, false);
			}
			if (parent.OnLayerDeactivated != null)
			{
				parent.OnLayerDeactivated(this, true);
			}
		}

		/// <summary>
		/// Runs this frame's calls of the interface T on what the layer injected.
		/// </summary>
		internal void Each<T>(System.Action<T> call) where T : class
		{
			if (Updating)
			{
				injector.ForEach(call);
			}
		}

		/// <summary>
		/// Runs the IUpdatable calls, then takes the first transition of the current state that waits for no event and
		/// whose rules are all valid.
		/// </summary>
		internal void Update()
		{
			Each<IUpdatable>(o => o.Update());
			if (Updating)
			{
				Take(StateMachine.FindTransition(null));
			}
		}

		private void OnEvent(object eventObject)
		{
			var flowEvent = eventObject as FlowEvent;
			if (!active || flowEvent == null)
			{
				return;
			}
			TransitionNode transition = StateMachine.FindTransition(flowEvent);
			if (transition != null)
			{
				Take(transition);
			}
			else if (flowEvent is BackEvent)
			{
				GoBack();
			}
		}

		private void Take(TransitionNode transition)
		{
			if (transition == null)
			{
				return;
			}
			if (string.IsNullOrEmpty(transition.to))
			{
				Deactivate();
				return;
			}
			MoveTo(StateMachine.Data.GetState(transition.to), true);
		}

		private void MoveTo(StateNode state, bool remember)
		{
			Rule[] rulesLeft = StateMachine.Rules;
			StateMachine.MoveTo(state, remember);
			Leave(rulesLeft, state.keep);
			Debug.Log("[Flow] " + StateMachine.Data.name + ": " + state.Name);
			Enter(state);
		}

		/// <summary>
		/// Leaves the state: its rules are deactivated, what it shows is hidden and destroyed, its services stop but
		/// those the next state keeps (their full class names), and the injector forgets them all.
		/// </summary>
		private void Leave(Rule[] rules, List<string> keep)
		{
			foreach (Rule rule in rules)
			{
				rule.OnDeactivate();
			}
			foreach (GameObject shownObject in shown)
			{
				shownObject.SetActive(false);
				Object.Destroy(shownObject);
			}
			shown.Clear();
			foreach (IScopedService service in services.FindAll(s => !keep.Contains(s.GetType().FullName)))
			{
				service.Stop();
				services.Remove(service);
			}
			injector.Dispose();
		}

		/// <summary>
		/// Starts the state's services, runs its actions, shows its prefabs (an empty object named after the path
		/// when there is no such prefab), then activates its rules; each is injected first.
		/// </summary>
		private void Enter(StateNode state)
		{
			foreach (string serviceName in state.services)
			{
				var service = (IScopedService)GlobalServiceLocator.Instance.Get(serviceName);
				services.Add(service);
				injector.Inject(service);
				service.Start();
			}
			foreach (Action action in StateMachine.Actions)
			{
				injector.Inject(action);
				action.OnActivate();
			}
			foreach (string path in state.show)
			{
				GameObject prefab = Resources.Load<GameObject>(path);
				GameObject shownObject = prefab != null ? Object.Instantiate(prefab, root) : new GameObject(path);
				shownObject.transform.SetParent(root, false);
				shown.Add(shownObject);
				foreach (Component component in shownObject.GetComponentsInChildren<Component>(true))
				{
					if (component is IGraphicInteractor)
					{
						((IGraphicInteractor)component).RegisterGraphic(shownObject);
					}
					injector.Inject(component);
				}
			}
			foreach (Rule rule in StateMachine.Rules)
			{
				injector.Inject(rule);
				rule.OnActivate();
			}
		}
	}
}
