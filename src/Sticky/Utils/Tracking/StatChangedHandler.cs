namespace Sticky.Utils.Tracking {
	/// <summary>
	/// A stat change callback carrying the ID, the type, and the old and new amounts.
	/// </summary>
	public delegate void StatChangedHandler(string id, string type, float oldAmount, float newAmount);
}
