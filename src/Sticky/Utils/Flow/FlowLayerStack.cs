using System.Linq;
using Sticky.Utils.Injection;
using Sticky.Utils.NodeRuntime;
using UnityEngine;

namespace Sticky.Utils.Flow
{
	/// <summary>
	/// The scene's stack of flow layers: the first state machine is pushed on its Activator, and it gives every
	/// layer its per-frame calls.
	/// </summary>
	public class FlowLayerStack : MonoBehaviour
	{
		public LayerActivator Activator { get; private set; }

		protected void Awake()
		{
			Activator = new LayerActivator(transform);
		}

		protected void Update()
		{
			foreach (LayerActivator layer in Activator.Layers.ToArray())
			{
				layer.Update();
			}
		}

		protected void FixedUpdate()
		{
			Each<IFixedUpdatable>(o => o.FixedUpdate());
		}

		protected void LateUpdate()
		{
			Each<ILateUpdatable>(o => o.LateUpdate());
		}

		protected void OnGUI()
		{
			Each<IOnGUI>(o => o.OnGUI());
		}

		private void Each<T>(System.Action<T> call) where T : class
		{
			foreach (LayerActivator layer in Activator.Layers.ToArray())
			{
				layer.Each(call);
			}
		}
	}
}
