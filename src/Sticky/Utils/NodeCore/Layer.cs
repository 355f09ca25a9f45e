namespace Sticky.Utils.NodeCore
{
	/// <summary>
	/// The kinds of flow layer, as a FilterAttribute names them.
	/// </summary>
	public static class Layer
	{
		public enum LayerType
		{
			STARTUP
		}
	}
}
