using Sticky.Utils.NodeCore;

namespace Sticky.Utils.Flow
{
	/// <summary>
	/// A popup setup made of identifiers, a theme ID and a state machine flow layer.
	/// </summary>
	public interface IPopupConfiguration
	{
		string[] Identifiers{ get; }

		string ThemeID { get; }

		StateMachineData FlowLayer { get; }
	}
}
