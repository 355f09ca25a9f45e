namespace Sticky.Utils
{
	/// <summary>
	/// Arithmetic helpers.
	/// </summary>
	public static class Math
	{
		/// <summary>
		/// From a at t = 0 to b at t = 1; t is not clamped.
		/// </summary>
		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * t;
		}
	}
}
