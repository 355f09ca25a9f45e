namespace Spine {
	/// <summary>
	/// Implementers must handle a time below lastTime, times outside the animation duration, and a
	/// null events list, as documented below.
	/// </summary>
	public interface Timeline {
		/// Applies this timeline's values to the specified skeleton at the specified time.
		/// @param lastTime The last time the timeline was applied. Used for determining if one-time events should be fired.
		/// The time may be &lt; 0 or &gt; the animation duration, which may occur with negative time scales or if the animation is being repeated.
		/// @param time The time being applied. It may be less than lastTime to to reset the timeline or if the animation is being repeated.
		///	@param events If any events are fired, they are added to this list. May be null.
		void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> events, float alpha);
	}
}
