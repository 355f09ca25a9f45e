namespace Sticky.Utils.NodeCore
{
	/// <summary>
	/// Does its work when its state becomes current. A file that also uses System names this one
	/// Sticky.Utils.NodeCore.Action, or System's Action with its type arguments.
	/// </summary>
	public abstract class Action
	{
		public virtual void OnActivate()
		{
		}
	}
}
