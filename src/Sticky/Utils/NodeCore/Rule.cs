namespace Sticky.Utils.NodeCore
{
	/// <summary>
	/// Guards a transition of the flow: the transition is taken only while all of its rules are Valid. The rules
	/// are activated when their state becomes current, and deactivated when it is left.
	/// </summary>
	public abstract class Rule
	{
		public virtual string DisplayName
		{
			get { return GetType().Name; }
		}

		public abstract bool Valid { get; }

		public virtual void OnActivate()
		{
		}

		public virtual void OnDeactivate()
		{
		}
	}
}
